// Stands in for the host framework's CompoundLoginFinishedHandler.

namespace PELTELOR.ElreVia.OnlineCommands
{
	public delegate void CompoundLoginFinishedHandler(object sender, LoginServiceEventArgs e);
}
