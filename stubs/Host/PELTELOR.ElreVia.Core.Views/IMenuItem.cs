// Stands in for the host framework's IMenuItem.

namespace PELTELOR.ElreVia.Core.Views
{
	public interface IMenuItem
	{
		IMenuItem Parent { get; }
	}
}
