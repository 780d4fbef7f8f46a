// Stands in for CefSharp's LoadingStateChangedEventArgs.
using System;

namespace CefSharp
{
	public class LoadingStateChangedEventArgs : EventArgs
	{
		public LoadingStateChangedEventArgs(IBrowser browser, bool canGoBack, bool canGoForward, bool isLoading)
		{
			Browser = browser;
			CanGoBack = canGoBack;
			CanGoForward = canGoForward;
			IsLoading = isLoading;
		}

		public IBrowser Browser { get; }

		public bool CanGoBack { get; }

		public bool CanGoForward { get; }

		public bool CanReload
		{
			get { return !IsLoading; }
		}

		public bool IsLoading { get; }
	}
}
