// Stands in for the host framework's IOnlineApplication13.

namespace PELTELOR.ElreVia.Core.Online
{
	public interface IOnlineApplication13 : IOnlineApplication5
	{
		event OperatingStateChangedEventHandler OperatingStateChanged;

		event AfterApplicationLoginEventHandler AfterApplicationLogin;

		event AfterApplicationLogoutEventHandler AfterApplicationLogout;
	}
}
