// Stands in for CefSharp's WindowOpenDisposition.
namespace CefSharp
{
	public enum WindowOpenDisposition
	{
		Unknown,
		CurrentTab,
		NewForegroundTab,
		NewBackgroundTab,
		NewPopup,
		NewWindow
	}
}
