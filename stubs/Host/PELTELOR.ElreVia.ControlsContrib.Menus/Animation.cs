// Stands in for the host framework's Animation: how a menu control opens its menus.
namespace PELTELOR.ElreVia.ControlsContrib.Menus
{
	public enum Animation
	{
		None,
		System
	}
}
