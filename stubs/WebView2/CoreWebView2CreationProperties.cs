// Stands in for the WebView2 creation properties: they hold what is set on them.

namespace Microsoft.Web.WebView2.Core
{
	public class CoreWebView2CreationProperties
	{
		public string BrowserExecutableFolder { get; set; }

		public string Language { get; set; }

		public string UserDataFolder { get; set; }
	}
}
