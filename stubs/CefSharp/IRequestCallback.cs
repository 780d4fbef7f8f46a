// Stands in for CefSharp's IRequestCallback.
namespace CefSharp
{
	public interface IRequestCallback
	{
	}
}
