// Stands in for the host framework's INavigatorControlExtension (a plug-in that filters and draws the navigator's nodes).

namespace PELTELOR.ElreVia.NavigatorControl
{
	public interface INavigatorControlExtension
	{
		NavigatorControlFilterCallback GetAdditionalFilterCallback(INavigatorControl control);

		NavigatorRenderingCallback GetAdditionalRenderingCallback(INavigatorControl control);
	}
}
