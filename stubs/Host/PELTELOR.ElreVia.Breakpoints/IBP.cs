// Stands in for the host framework's IBP.

namespace PELTELOR.ElreVia.Breakpoints
{
	public interface IBP
	{
	}
}
