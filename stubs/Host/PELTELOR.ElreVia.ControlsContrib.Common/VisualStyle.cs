// Stands in for the host framework's VisualStyle: the look of a menu control.
namespace PELTELOR.ElreVia.ControlsContrib.Common
{
	public enum VisualStyle
	{
		IDE,
		Plain
	}
}
