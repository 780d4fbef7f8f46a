// Stands in for the host framework's Direction: how a menu control lays out its items.
namespace PELTELOR.ElreVia.ControlsContrib.Common
{
	public enum Direction
	{
		Vertical,
		Horizontal
	}
}
