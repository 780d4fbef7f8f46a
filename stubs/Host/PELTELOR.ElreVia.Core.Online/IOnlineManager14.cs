// Stands in for the host framework's IOnlineManager14.

namespace PELTELOR.ElreVia.Core.Online
{
	public interface IOnlineManager14 : IOnlineManager10
	{
		event AfterApplicationLoginEventHandler AfterApplicationLogin;

		event AfterApplicationLogoutEventHandler AfterApplicationLogout;
	}
}
