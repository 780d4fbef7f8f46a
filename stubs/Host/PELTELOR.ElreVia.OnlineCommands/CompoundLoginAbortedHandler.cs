// Stands in for the host framework's CompoundLoginAbortedHandler.

namespace PELTELOR.ElreVia.OnlineCommands
{
	public delegate void CompoundLoginAbortedHandler(object sender, LoginServiceEventArgs e);
}
