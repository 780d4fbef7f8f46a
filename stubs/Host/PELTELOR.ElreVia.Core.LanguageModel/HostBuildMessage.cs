// Stands in for the host framework's build messages: a message of the build that points at no object.
using System;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public class HostBuildMessage : IMessage
	{
		public HostBuildMessage(string stText, Severity severity)
		{
			Text = stText;
			Severity = severity;
		}

		public string Text { get; }

		public Severity Severity { get; }

		public int ProjectHandle => -1;

		public Guid ObjectGuid => Guid.Empty;

		public long Position => -1;

		public short PositionOffset => 0;

		public short Length => 0;

		public override string ToString() => Text;
	}
}
