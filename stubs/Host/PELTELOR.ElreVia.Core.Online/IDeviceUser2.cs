// Stands in for the host framework's IDeviceUser2.

namespace PELTELOR.ElreVia.Core.Online
{
	public interface IDeviceUser2 : IDeviceUser
	{
		void SetFlags(DeviceUserManagementFlags flags);
	}
}
