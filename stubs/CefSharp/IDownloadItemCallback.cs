// Stands in for CefSharp's IDownloadItemCallback.
namespace CefSharp
{
	public interface IDownloadItemCallback
	{
	}
}
