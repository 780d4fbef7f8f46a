// Stands in for CefSharp's IBrowserSettings.
namespace CefSharp
{
	public interface IBrowserSettings
	{
		CefState Javascript { get; set; }
	}
}
