// Stands in for CefSharp's IWindowInfo.
namespace CefSharp
{
	public interface IWindowInfo
	{
	}
}
