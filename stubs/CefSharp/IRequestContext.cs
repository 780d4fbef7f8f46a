// Stands in for CefSharp's IRequestContext.
namespace CefSharp
{
	public interface IRequestContext
	{
	}
}
