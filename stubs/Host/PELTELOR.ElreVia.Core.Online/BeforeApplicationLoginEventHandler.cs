// Stands in for the host framework's BeforeApplicationLoginEventHandler.

namespace PELTELOR.ElreVia.Core.Online
{
	public delegate void BeforeApplicationLoginEventHandler(object sender, OnlineCancelEventArgs e);
}
