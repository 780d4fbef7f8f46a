// Stands in for CefSharp's DownloadItem.
namespace CefSharp
{
	public class DownloadItem
	{
		public string Url { get; set; }

		public string SuggestedFileName { get; set; }
	}
}
