// Stands in for the WebView2 browser settings: they hold what is set on them.

namespace Microsoft.Web.WebView2.Core
{
	public class CoreWebView2Settings
	{
		public bool IsScriptEnabled { get; set; }

		public bool AreDefaultContextMenusEnabled { get; set; }

		public bool AreDevToolsEnabled { get; set; }

		public bool IsStatusBarEnabled { get; set; }

		public bool IsZoomControlEnabled { get; set; }
	}
}
