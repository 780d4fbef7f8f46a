// Stands in for CefSharp's IDisplayHandler.
namespace CefSharp
{
	public interface IDisplayHandler
	{
	}
}
