// Stands in for the host framework's InitialDeviceUserCredentials.

namespace PELTELOR.ElreVia.Core.Online
{
	public class InitialDeviceUserCredentials
	{
		public string Username { get; set; }

		public string Password { get; set; }

		public DeviceUserManagementFlags Flags { get; set; }
	}
}
