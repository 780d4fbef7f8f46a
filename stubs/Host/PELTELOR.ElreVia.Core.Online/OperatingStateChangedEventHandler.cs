// Stands in for the host framework's OperatingStateChangedEventHandler.

namespace PELTELOR.ElreVia.Core.Online
{
	public delegate void OperatingStateChangedEventHandler(object sender, OnlineEventArgs e);
}
