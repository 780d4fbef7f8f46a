// Stands in for the host framework's ILogEntry: one entry of a device's log.
using System;

namespace PELTELOR.ElreVia.Core.Online
{
	public interface ILogEntry
	{
		LogSeverity GetSeverity();

		uint CmpID { get; }

		TimeFormat TimeFormat { get; }

		ulong TimestampTick { get; }

		DateTime TimeStamp { get; }

		string Info { get; }
	}
}
