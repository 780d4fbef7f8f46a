// Stands in for CefSharp's ILifeSpanHandler: what a browser asks when a window opens or closes.
namespace CefSharp
{
	public interface ILifeSpanHandler
	{
		bool DoClose(IWebBrowser browserControl, IBrowser browser);

		void OnAfterCreated(IWebBrowser browserControl, IBrowser browser);

		void OnBeforeClose(IWebBrowser browserControl, IBrowser browser);

		bool OnBeforePopup(IWebBrowser browserControl, IBrowser browser, IFrame frame, string targetUrl, string targetFrameName, WindowOpenDisposition targetDisposition, bool userGesture, IPopupFeatures popupFeatures, IWindowInfo windowInfo, IBrowserSettings browserSettings, ref bool noJavascriptAccess, out IWebBrowser newBrowser);
	}
}
