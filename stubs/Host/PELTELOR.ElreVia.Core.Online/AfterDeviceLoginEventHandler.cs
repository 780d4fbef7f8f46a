// Stands in for the host framework's AfterDeviceLoginEventHandler.

namespace PELTELOR.ElreVia.Core.Online
{
	public delegate void AfterDeviceLoginEventHandler(object sender, OnlineEventArgs e);
}
