// Stands in for the host framework's AfterDeviceLogoutEventHandler.

namespace PELTELOR.ElreVia.Core.Online
{
	public delegate void AfterDeviceLogoutEventHandler(object sender, OnlineEventArgs e);
}
