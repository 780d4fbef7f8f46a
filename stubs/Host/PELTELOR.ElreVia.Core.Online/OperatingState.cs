// Stands in for the host framework's OperatingState.

namespace PELTELOR.ElreVia.Core.Online
{
	public enum OperatingState
	{
	}
}
