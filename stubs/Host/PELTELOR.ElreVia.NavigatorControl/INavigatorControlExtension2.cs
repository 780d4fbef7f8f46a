// Stands in for the host framework's INavigatorControlExtension2: a navigator extension that may also change a node's icon.

namespace PELTELOR.ElreVia.NavigatorControl
{
	public interface INavigatorControlExtension2 : INavigatorControlExtension
	{
		NavigatorIconCallback GetAdditionalIconCallback(INavigatorControl control);
	}
}
