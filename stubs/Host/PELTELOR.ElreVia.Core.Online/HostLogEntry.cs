// Stands in for the host framework's device log entries: one entry as the device's log holds it.
using System;

namespace PELTELOR.ElreVia.Core.Online
{
	public class HostLogEntry : ILogEntry
	{
		public LogSeverity Severity { get; set; }

		public LogSeverity GetSeverity() => Severity;

		public uint CmpID { get; set; }

		public TimeFormat TimeFormat { get; set; }

		public ulong TimestampTick { get; set; }

		public DateTime TimeStamp { get; set; }

		public string Info { get; set; }
	}
}
