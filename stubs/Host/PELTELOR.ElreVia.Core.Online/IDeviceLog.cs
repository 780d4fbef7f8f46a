// Stands in for the host framework's IDeviceLog: the log that a device keeps, and the names of the runtime's components that write to it.

namespace PELTELOR.ElreVia.Core.Online
{
	public interface IDeviceLog
	{
		ILogEntry[] ReadLogEntries();

		string GetComponentName(uint nCmpId);
	}
}
