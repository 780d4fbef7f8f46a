// Stands in for the host framework's IOnlineManager8.
using System;

namespace PELTELOR.ElreVia.Core.Online
{
	public interface IOnlineManager8 : IOnlineManager5
	{
		event EventHandler<OnlineEventArgs> AfterApplicationDownload2;

		event AfterApplicationLogoutEventHandler AfterApplicationLogout;
	}
}
