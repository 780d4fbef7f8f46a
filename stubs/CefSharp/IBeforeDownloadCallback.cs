// Stands in for CefSharp's IBeforeDownloadCallback.
using System;

namespace CefSharp
{
	public interface IBeforeDownloadCallback : IDisposable
	{
		bool IsDisposed { get; }

		void Continue(string downloadPath, bool showDialog);
	}
}
