// Stands in for the host framework's CompoundLoginStartedHandler.

namespace PELTELOR.ElreVia.OnlineCommands
{
	public delegate void CompoundLoginStartedHandler(object sender, LoginServiceEventArgs e);
}
