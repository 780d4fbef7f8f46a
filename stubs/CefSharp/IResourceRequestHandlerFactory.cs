// Stands in for CefSharp's IResourceRequestHandlerFactory.
namespace CefSharp
{
	public interface IResourceRequestHandlerFactory
	{
	}
}
