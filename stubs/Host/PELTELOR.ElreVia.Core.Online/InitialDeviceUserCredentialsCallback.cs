// Stands in for the host framework's InitialDeviceUserCredentialsCallback.

namespace PELTELOR.ElreVia.Core.Online
{
	public delegate InitialDeviceUserCredentials InitialDeviceUserCredentialsCallback();
}
