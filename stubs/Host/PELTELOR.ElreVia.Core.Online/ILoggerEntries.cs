// Stands in for the host framework's ILoggerEntries: one entry of a PLC's logger.
using System;

namespace PELTELOR.ElreVia.Core.Online
{
	public interface ILoggerEntries
	{
		uint CmpID { get; }

		uint ErrorID { get; }

		uint InfoID { get; }
	}
}
