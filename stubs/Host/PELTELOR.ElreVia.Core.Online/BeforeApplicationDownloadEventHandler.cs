// Stands in for the host framework's BeforeApplicationDownloadEventHandler.

namespace PELTELOR.ElreVia.Core.Online
{
	public delegate void BeforeApplicationDownloadEventHandler(object sender, OnlineCancelEventArgs e);
}
