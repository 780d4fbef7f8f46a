// Stands in for the host framework's IDeviceUser.

namespace PELTELOR.ElreVia.Core.Online
{
	public interface IDeviceUser
	{
		string Name { get; set; }

		DeviceUserManagementFlags Flags { get; }

		string PasswordHash { get; set; }

		void SetPassword(string stPassword);
	}
}
