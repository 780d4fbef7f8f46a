// Stands in for CefSharp's IWebBrowser: a browser as its handlers and callers see it.
using System;

namespace CefSharp
{
	public interface IWebBrowser : IDisposable
	{
		event EventHandler<LoadingStateChangedEventArgs> LoadingStateChanged;

		string Address { get; }

		IDisplayHandler DisplayHandler { get; set; }

		IContextMenuHandler MenuHandler { get; set; }

		IKeyboardHandler KeyboardHandler { get; set; }

		IResourceRequestHandlerFactory ResourceRequestHandlerFactory { get; set; }

		IJavascriptObjectRepository JavascriptObjectRepository { get; }

		void Load(string url);

		void LoadHtml(string html);

		void Back();

		void Forward();

		void Reload();

		void Copy();

		void SelectAll();

		void ExecuteScriptAsync(string script);

		IFrame GetMainFrame();
	}
}
