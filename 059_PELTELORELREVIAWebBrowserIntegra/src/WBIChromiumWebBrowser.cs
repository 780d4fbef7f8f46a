using CefSharp.WinForms;
using System.Net;

namespace PELTELOR.ElreVia.WebBrowserIntegration
{
    /// <summary>
    /// The WinForms browser control that LaunchBrowserForWindowsForms hands out. It follows the
    /// control's loading state until the control is disposed.
    /// </summary>
    class WBIChromiumWebBrowser : WBIWebBrowser, IWBIChromiumWebBrowser
    {
        public WBIChromiumWebBrowser(ChromiumWebBrowser browser, WebProxy proxy)
            : base(browser)
        {
            Proxy = proxy;
            AttachToEvents();
            browser.Disposed += (sender, e) => DetachFromEvents();
        }

        /// <summary>
        /// The proxy the browser's requests go through; its credentials answer proxy sign-in
        /// requests (RequestHandler).
        /// </summary>
        public WebProxy Proxy { get; }
    }
}
