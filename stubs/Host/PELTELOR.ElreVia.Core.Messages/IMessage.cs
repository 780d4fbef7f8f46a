// Stands in for the host framework's IMessage.
using System;

namespace PELTELOR.ElreVia.Core.Messages
{
	public interface IMessage
	{
		string Text { get; }

		Severity Severity { get; }

		int ProjectHandle { get; }

		Guid ObjectGuid { get; }

		long Position { get; }

		short PositionOffset { get; }

		short Length { get; }
	}
}
