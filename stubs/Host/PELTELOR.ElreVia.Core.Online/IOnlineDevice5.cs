// Stands in for the host framework's IOnlineDevice5.

namespace PELTELOR.ElreVia.Core.Online
{
	public interface IOnlineDevice5 : IOnlineDevice
	{
		bool HasProperty(TargetProperties property);

		IDeviceUserManagement CreateUserManagement();
	}
}
