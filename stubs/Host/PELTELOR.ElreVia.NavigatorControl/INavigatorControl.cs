// Stands in for the host framework's INavigatorControl (the view that shows the project's object tree).

namespace PELTELOR.ElreVia.NavigatorControl
{
	public interface INavigatorControl
	{
	}
}
