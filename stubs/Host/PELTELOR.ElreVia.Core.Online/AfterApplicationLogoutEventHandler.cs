// Stands in for the host framework's AfterApplicationLogoutEventHandler.

namespace PELTELOR.ElreVia.Core.Online
{
	public delegate void AfterApplicationLogoutEventHandler(object sender, OnlineEventArgs e);
}
