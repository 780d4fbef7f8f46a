// Stands in for the host framework's IDeviceUserManagement3.

namespace PELTELOR.ElreVia.Core.Online
{
	public interface IDeviceUserManagement3 : IDeviceUserManagement
	{
		void AddOnlineUser(string stName, string stPassword, DeviceUserManagementFlags flags);
	}
}
