// Stands in for CefSharp's IJavascriptObjectRepository.
namespace CefSharp
{
	public interface IJavascriptObjectRepository
	{
	}
}
