// Stands in for the host framework's IToolbarItem.

namespace PELTELOR.ElreVia.Core.Views
{
	public interface IToolbarItem
	{
	}
}
