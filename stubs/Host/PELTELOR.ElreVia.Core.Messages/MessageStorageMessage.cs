// Stands in for the host framework's MessageStorageMessage: a message as the message storage keeps it.
using System;

namespace PELTELOR.ElreVia.Core.Messages
{
	public class MessageStorageMessage
	{
		public MessageStorageMessage(int nProjectHandle, Guid objectGuid, string stText, int nSeverity, short nPositionOffset, long lPosition, short nLength)
		{
			ProjectHandle = nProjectHandle;
			ObjectGuid = objectGuid;
			Text = stText;
			SeverityInt = nSeverity;
			Severity = (Severity)nSeverity;
			PositionOffset = nPositionOffset;
			Position = lPosition;
			Length = nLength;
		}

		public int ProjectHandle { get; }

		public Guid ObjectGuid { get; }

		public string Text { get; }

		public Severity Severity { get; }

		/// <summary>
		/// The severity as the number it was given.
		/// </summary>
		protected int SeverityInt { get; }

		public long Position { get; }

		public short PositionOffset { get; }

		public short Length { get; }
	}
}
