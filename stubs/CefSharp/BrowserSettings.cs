// Stands in for CefSharp's BrowserSettings: the settings of one browser.
namespace CefSharp
{
	public class BrowserSettings : IBrowserSettings
	{
		public CefState Javascript { get; set; }
	}
}
