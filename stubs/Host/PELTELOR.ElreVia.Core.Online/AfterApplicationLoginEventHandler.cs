// Stands in for the host framework's AfterApplicationLoginEventHandler.

namespace PELTELOR.ElreVia.Core.Online
{
	public delegate void AfterApplicationLoginEventHandler(object sender, OnlineEventArgs e);
}
