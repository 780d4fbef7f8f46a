// Stands in for CefSharp's IKeyboardHandler.
namespace CefSharp
{
	public interface IKeyboardHandler
	{
	}
}
