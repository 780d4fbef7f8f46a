// Stands in for the host framework's EngineStateHandler.

namespace PELTELOR.ElreVia.Core
{
	public delegate void EngineStateHandler();
}
