// Stands in for the host framework's IToolBoxItem.

namespace PELTELOR.ElreVia.ToolBox
{
	public interface IToolBoxItem
	{
		string Name { get; }
	}
}
