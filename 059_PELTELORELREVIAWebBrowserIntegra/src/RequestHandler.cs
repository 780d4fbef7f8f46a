/*
 * Two CefSharp handlers. RequestHandler decorates an optional inner IRequestHandler: most
 * callbacks go to it when present and fall back to fixed answers when not. Navigation filtering
 * and the BeforeBrowse notification always run here, and proxy credentials come from a stored
 * NetworkCredential. DownloadHandler lets an IWBIDownloadHandler veto each download, raises its
 * own events and then continues the download with a save dialog.
 * LaunchBrowserForWindowsFormsInternal builds and attaches both and passes each the same wrapper
 * object.
 */
using PELTELOR.ElreVia;
using CefSharp;
using System;
using System.Net;

namespace PELTELOR.ElreVia.WebBrowserIntegration
{
    public class RequestHandler : IRequestHandler
    {
        /// <summary>
        /// Inner handler; it may be null, and then each callback uses the fallback in its else
        /// branch.
        /// </summary>
        IRequestHandler _requestHandler;
        IWBIWebBrowser2 _browser;
        /// <summary>
        /// Proxy credential; it is null when no proxy was given or when the proxy's Credentials is
        /// not a NetworkCredential.
        /// </summary>
        NetworkCredential _credential;
        public RequestHandler(IRequestHandler requestHandler, IWBIWebBrowser2 browser, NetworkCredential credential)
        {
            _requestHandler = requestHandler;
            _browser = browser;
            _credential = credential;
        }
        #region IRequestHandler Members

        /// <summary>
        /// When an inner handler is present it answers every challenge, proxy ones included.
        /// Without it, only a proxy challenge is answered, and only if a credential is stored.
        /// Returning false in the other cases cancels the request.
        /// </summary>
        public bool GetAuthCredentials(IWebBrowser chromiumWebBrowser, IBrowser browser, string originUrl, bool isProxy, string host, int port, string realm, string scheme, IAuthCallback callback)
        {
            if (_requestHandler != null)
                return _requestHandler.GetAuthCredentials(chromiumWebBrowser, browser, originUrl, isProxy, host, port, realm, scheme, callback);
            else if (isProxy)
            {
                if (_credential == null)
                    return false;
                // Answers the challenge at once; returning true then tells CEF the callback has
                // been used.
                callback.Continue(_credential.UserName, _credential.Password);
                return true;
            }
            return false;

        }

        public IResourceRequestHandler GetResourceRequestHandler(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request, bool isNavigation, bool isDownload, string requestInitiator, ref bool disableDefaultHandling)
        {
            // Returning null makes CEF use its default handling for every resource request.
            return null;
        }

        /// <summary>
        /// Raises BeforeBrowse on the wrapper first, so listeners see every navigation, including
        /// those then blocked. The cast gives null, and no event is raised, when the browser object
        /// is not a WBIWebBrowser. Returning true cancels the navigation, so only requests that
        /// pass Helper.IsKosherRequest load.
        /// </summary>
        public bool OnBeforeBrowse(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request, bool userGesture, bool isRedirect)
        {
            (_browser as WBIWebBrowser)?.OnBeforeBrowse(userGesture, isRedirect, request.Url);

            if (!Helper.IsKosherRequest(request))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Returning false cancels the request, so without an inner handler any certificate error
        /// stops the load.
        /// </summary>
        public bool OnCertificateError(IWebBrowser chromiumWebBrowser, IBrowser browser, CefErrorCode errorCode, string requestUrl, ISslInfo sslInfo, IRequestCallback callback)
        {
            if (_requestHandler != null)
                return _requestHandler.OnCertificateError(chromiumWebBrowser, browser, errorCode, requestUrl, sslInfo, callback);
            else
                return false;
        }

        /// <summary>
        /// Returning true cancels the navigation, so without an inner handler, links that ask for a
        /// new tab or window are not opened.
        /// </summary>
        public bool OnOpenUrlFromTab(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, string targetUrl, WindowOpenDisposition targetDisposition, bool userGesture)
        {
            if (_requestHandler != null)
                return _requestHandler.OnOpenUrlFromTab(chromiumWebBrowser, browser, frame, targetUrl, targetDisposition, userGesture);
            else
                return true;
        }

        /// <summary>
        /// Without an inner handler, returning false rejects every storage quota request.
        /// </summary>
        public bool OnQuotaRequest(IWebBrowser chromiumWebBrowser, IBrowser browser, string originUrl, long newSize, IRequestCallback callback)
        {
            if (_requestHandler != null)
                return _requestHandler.OnQuotaRequest(chromiumWebBrowser, browser, originUrl, newSize, callback);
            else
                return false;
        }

        public void OnRenderProcessTerminated(IWebBrowser chromiumWebBrowser, IBrowser browser, CefTerminationStatus status)
        {
            if (_requestHandler != null)
                _requestHandler.OnRenderProcessTerminated(chromiumWebBrowser, browser, status);
        }

        public void OnRenderViewReady(IWebBrowser chromiumWebBrowser, IBrowser browser)
        {
            if (_requestHandler != null)
                _requestHandler.OnRenderViewReady(chromiumWebBrowser, browser);
        }

        /// <summary>
        /// Without an inner handler, returning false leaves client certificate selection to CEF's
        /// default behaviour.
        /// </summary>
        public bool OnSelectClientCertificate(IWebBrowser chromiumWebBrowser, IBrowser browser, bool isProxy, string host, int port, System.Security.Cryptography.X509Certificates.X509Certificate2Collection certificates, ISelectClientCertificateCallback callback)
        {
            if (_requestHandler != null)
                return _requestHandler.OnSelectClientCertificate(chromiumWebBrowser, browser, isProxy, host, port, certificates, callback);
            else
                return false;
        }

        public void OnDocumentAvailableInMainFrame(IWebBrowser chromiumWebBrowser, IBrowser browser)
        {
            if (_requestHandler != null)
                _requestHandler.OnDocumentAvailableInMainFrame(chromiumWebBrowser, browser);
        }
        #endregion

    }
    /// <summary>
    /// Lets a caller-supplied IWBIDownloadHandler decide on each download. The launch code creates
    /// this handler only when such a handler was given.
    /// </summary>
    internal class DownloadHandler : IDownloadHandler
    {
        WBIChromiumWebBrowser _wrapper;
        IWBIDownloadHandler _iWBIDownloadHandler;
        public DownloadHandler(IWBIDownloadHandler _iWBIDownloadHandler, WBIChromiumWebBrowser wrapper)
        {
            this._iWBIDownloadHandler = _iWBIDownloadHandler;
            _wrapper = wrapper;
        }
        //
        // Summary:
        //     Function called when the download is started.
        //
        // Parameters:
        //   chromiumWebBrowser:
        //     renderer.
        //
        //   browser:
        //     browser instance.
        //
        //   downloadItem:
        //     download Item.
        //
        //   callback:
        //     Callback used to continue or cancel the download.
        public void OnBeforeDownload(IWebBrowser chromiumWebBrowser, IBrowser browser, DownloadItem downloadItem, IBeforeDownloadCallback callback)
        {
            // When there is no handler, or the handler returns false, the method returns without
            // calling the callback, so the download is never continued.
            if (_iWBIDownloadHandler != null)
            {
                if (!_iWBIDownloadHandler.OnBeforeDownload(_wrapper, new WBIDownloadItem(downloadItem.Url)))
                    return;
            }
            else
                return;

            // Subscribers see the item before the download is continued.
            OnBeforeDownloadFired?.Invoke(this, downloadItem);

            // The callback may already have been disposed. The using block disposes it after
            // Continue, so it is released here once.
            if(!callback.IsDisposed)
            {
                using (callback)
                {
                    // Uses the suggested file name and shows the save dialog, so the user chooses
                    // where the file goes.
                    callback.Continue(downloadItem.SuggestedFileName, showDialog: true);
                }
            }


        }

        public event EventHandler<DownloadItem> OnBeforeDownloadFired;
        public event EventHandler<DownloadItem> OnDownloadUpdatedFired;

        //
        // Summary:
        //     Called when a download's status or progress information has been updated. This
        //     may be called multiple times before and after OnBeforeDownload.
        //
        // Parameters:
        //   chromiumWebBrowser:
        //     renderer.
        //
        //   browser:
        //     browser instance.
        //
        //   downloadItem:
        //     download Item.
        //
        //   callback:
        //     Callback used to cancel a download in progress.
        public void OnDownloadUpdated(IWebBrowser chromiumWebBrowser, IBrowser browser, DownloadItem downloadItem, IDownloadItemCallback callback)
        {
            // Progress events fire only when a download handler was supplied.
            if (_iWBIDownloadHandler == null)
                return;
            OnDownloadUpdatedFired?.Invoke(this, downloadItem);
        }
        //
        // Summary:
        //     Called when a request has been made to download a resource.
        //
        // Parameters:
        //   chromiumWebBrowser:
        //     renderer.
        //
        //   browser:
        //     browser instance.
        //
        //   url:
        //     the url being requested.
        //
        //   requestMethod:
        //     the http request method (GET, POST etc)
        //
        // Returns:
        //     Return true to allow the download to proceed, false to cancel it.
        public bool CanDownload(IWebBrowser chromiumWebBrowser, IBrowser browser, string url, string requestMethod)
        {
            // Every download request is let through here; the veto happens later, in
            // OnBeforeDownload.
            return true;
        }
    }
}
