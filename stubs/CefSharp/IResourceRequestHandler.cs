// Stands in for CefSharp's IResourceRequestHandler.
namespace CefSharp
{
	public interface IResourceRequestHandler
	{
	}
}
