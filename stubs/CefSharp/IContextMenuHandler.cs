// Stands in for CefSharp's IContextMenuHandler.
namespace CefSharp
{
	public interface IContextMenuHandler
	{
	}
}
