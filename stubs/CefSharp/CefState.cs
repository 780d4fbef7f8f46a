// Stands in for CefSharp's CefState.
namespace CefSharp
{
	public enum CefState
	{
		Default,
		Enabled,
		Disabled
	}
}
