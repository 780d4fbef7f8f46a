/*
 * Controls popups and closing for one browser. Popups to http or https can be handed to the
 * system's default handler, popups to other URLs are refused unless Helper.IsKosherUrl allows
 * them, and only popup windows close the default way.
 */
using PELTELOR.ElreVia;
using CefSharp;
using CefSharp.WinForms;
using System;

namespace PELTELOR.ElreVia.WebBrowserIntegration
{
    public class LifeSpanHandler : ILifeSpanHandler
    {
        private bool _openPopupWithStandardBrowser;
        public LifeSpanHandler(bool openPopupWithStandardBrowser)
        {
            _openPopupWithStandardBrowser = openPopupWithStandardBrowser;
        }
        #region ILifeSpanHandler Members

        public bool DoClose(IWebBrowser browserControl, IBrowser browser)
        {
            // Under the CefSharp contract, false lets a popup close normally, while true for the
            // main browser tells CEF that closing is handled elsewhere.
            if(browser.IsPopup)
                return false;
            return true;
        }


        public void OnAfterCreated(IWebBrowser browserControl, IBrowser browser)
        {
        }


        public void OnBeforeClose(IWebBrowser browserControl, IBrowser browser)
        {
        }

        public bool OnBeforePopup(IWebBrowser browserControl, IBrowser browser, IFrame frame, string targetUrl, string targetFrameName, WindowOpenDisposition targetDisposition, bool userGesture, IPopupFeatures popupFeatures, IWindowInfo windowInfo, IBrowserSettings browserSettings, ref bool noJavascriptAccess, out IWebBrowser newBrowser)
        {

            newBrowser = null;
            Uri popupUri;
            // With the flag set, http and https targets leave the embedded browser, and returning
            // true cancels the in-browser popup.
            if(_openPopupWithStandardBrowser && Uri.TryCreate(targetUrl, UriKind.Absolute, out popupUri)
                && (popupUri.Scheme == Uri.UriSchemeHttp || popupUri.Scheme == Uri.UriSchemeHttps))
            {
                System.Diagnostics.Process.Start(popupUri.AbsoluteUri);
                return true;
            }
            if (!Helper.IsKosherUrl(targetUrl))
            {
                return true;
            }
            // Returning false with newBrowser left null lets CEF create its own default popup
            // window.
            return false;
        }
        #endregion
    }
}
