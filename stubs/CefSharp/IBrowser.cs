// Stands in for CefSharp's IBrowser.
namespace CefSharp
{
	public interface IBrowser
	{
		bool IsPopup { get; }
	}
}
