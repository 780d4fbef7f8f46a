// Stands in for the host framework's ISeparatorMenuItem.

namespace PELTELOR.ElreVia.Core.Views
{
	public interface ISeparatorMenuItem : IMenuItem
	{
	}
}
