// Stands in for the host framework's HitCountCondition.

namespace PELTELOR.ElreVia.Breakpoints
{
	public enum HitCountCondition
	{
		Always,
		Equal,
		Multiple,
		GreaterOrEqual
	}
}
