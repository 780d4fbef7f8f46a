// Stands in for CefSharp's ISslInfo.
namespace CefSharp
{
	public interface ISslInfo
	{
	}
}
