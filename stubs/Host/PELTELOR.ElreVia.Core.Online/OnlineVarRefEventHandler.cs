// Stands in for the host framework's OnlineVarRefEventHandler.

namespace PELTELOR.ElreVia.Core.Online
{
	public delegate void OnlineVarRefEventHandler(IOnlineVarRef varRef);
}
