// Stands in for the WebView2 browser core (Microsoft.Web.WebView2.Core): no browser runtime is there, so a web address fails to load; blank pages and given HTML text "load" at once.
using System;

namespace Microsoft.Web.WebView2.Core
{
	public class CoreWebView2
	{
		public CoreWebView2Settings Settings { get; } = new CoreWebView2Settings();

		public string Source { get; private set; }

		/// <summary>
		/// The HTML text last shown with NavigateToString.
		/// </summary>
		public string DocumentText { get; private set; }

		public event EventHandler<CoreWebView2NavigationCompletedEventArgs> NavigationCompleted;

		public void Navigate(string stUri)
		{
			Source = stUri;
			DocumentText = null;
			NavigationCompleted?.Invoke(this, new CoreWebView2NavigationCompletedEventArgs(stUri == "about:blank"));
		}

		public void NavigateToString(string stHtml)
		{
			Source = "about:blank";
			DocumentText = stHtml;
			NavigationCompleted?.Invoke(this, new CoreWebView2NavigationCompletedEventArgs(true));
		}
	}
}
