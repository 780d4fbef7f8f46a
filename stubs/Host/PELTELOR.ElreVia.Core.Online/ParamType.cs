// Stands in for the host framework's ParamType.

namespace PELTELOR.ElreVia.Core.Online
{
	public enum ParamType
	{
	}
}
