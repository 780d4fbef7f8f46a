// Stands in for the WebView2 navigation result.
using System;

namespace Microsoft.Web.WebView2.Core
{
	public class CoreWebView2NavigationCompletedEventArgs : EventArgs
	{
		public CoreWebView2NavigationCompletedEventArgs(bool bIsSuccess)
		{
			IsSuccess = bIsSuccess;
		}

		public bool IsSuccess { get; }
	}
}
