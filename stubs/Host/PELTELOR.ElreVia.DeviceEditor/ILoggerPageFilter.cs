// Stands in for the host framework's ILoggerPageFilter: decides which PLC logger entries a device's logger page shows.
using System;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.DeviceEditor
{
	public interface ILoggerPageFilter
	{
		bool ShowLoggerEntry(ILoggerEntries loggerEntry);
	}
}
