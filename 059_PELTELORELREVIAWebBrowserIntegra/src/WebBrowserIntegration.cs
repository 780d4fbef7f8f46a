/*
 * Creates embedded CefSharp browsers for Windows Forms and wires them up. The first launch
 * initializes CEF once for the process and hooks engine exit to shut it down. Every launch then
 * builds a ChromiumWebBrowser, wraps it, and installs a RequestHandler, a LifeSpanHandler and,
 * when one is given, a DownloadHandler, all sharing the wrapper. The public overloads only fill in
 * defaults for the internal launcher; the other helpers marshal calls onto a control's UI thread
 * and turn strings, bytes or error messages into resource handlers.
 */
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceReporting;
using PELTELOR.ElreVia.WebBrowserIntegration;
using CefSharp;
using CefSharp.WinForms;
using System;
using System.Net;
using System.Text;

namespace PELTELOR.ElreVia.WebBrowserIntegration
{
    [TypeGuid("{D2AF7249-BFB7-4A65-BCCD-BD4D79BD80B2}")]
    public class WebBrowserIntegration : IWebBrowserIntegration3
    {
        /// <summary>
        /// Process-wide flag that makes the CEF setup below run once; it is set before
        /// Cef.Initialize is called.
        /// </summary>
        static bool _bIsInitialized;

        private IWBIChromiumWebBrowser LaunchBrowserForWindowsFormsInternal(string stAddress, object context, object requestHandler, WBIBrowserSettings wbiBrowserSettings, IWBIDownloadHandler iWBIDownloadHandler,
            bool allowCookies, bool openPopupWithStandardBrowser, WebProxy proxy, string userAgentExtension)
        {
            // Launching is refused when the CefSharp assemblies failed to load.
            if (!CefAssemblyLoader.CefSharpLoadedSuccessfully)
                throw new ApplicationException(@"WebBrowserIntegration not initialized properly!");

            if(!_bIsInitialized)
            {
                _bIsInitialized = true;
                // Engine exit calls Cef.Shutdown once for the process, after all browser use.
                APEnvironment.Engine.Exiting += Engine_Exiting;
                CefSettings settings = new CefSettings();
                settings.IgnoreCertificateErrors = false;
                // Session cookies are not written to disk between runs.
                settings.PersistSessionCookies = false;
                // Port 0 leaves remote debugging switched off.
                settings.RemoteDebuggingPort = 0;
                settings.BrowserSubprocessPath = CefAssemblyLoader.CombinePath("CefSharp.BrowserSubprocess.exe");
                // CEF writes its log to a file supplied by the engine's temporary file service.
                settings.LogFile = APEnvironment.Engine.TemporaryFileService.GetTempFile("WBI_DebugLog", "log");
                settings.CefCommandLineArgs.Add("disable-gpu-shader-disk-cache", "1");
                settings.CefCommandLineArgs.Add("disable-pdf-extension");
                settings.DisableGpuAcceleration();
                Cef.Initialize(settings);
                Cef.EnableHighDPISupport();
            }
            BrowserSettings browserSettings;
            // Only the JavaScript setting is taken from the WBI settings; every other setting
            // keeps the CEF default.
            if (wbiBrowserSettings == null)
                browserSettings = new BrowserSettings();
            else
                browserSettings = new BrowserSettings() { Javascript = wbiBrowserSettings.Javascript };
            // A context that is not an IRequestContext becomes null, so the browser uses the
            // default request context.
            ChromiumWebBrowser browser = new ChromiumWebBrowser(stAddress, context as IRequestContext) { BrowserSettings = browserSettings };
            WBIChromiumWebBrowser wrapper = new WBIChromiumWebBrowser(browser, proxy);

            IRequestHandler fac = null;
            // A requestHandler that is not an IRequestHandler becomes null, so RequestHandler uses
            // its own fallbacks. Proxy credentials are passed only when they are a
            // NetworkCredential.
            fac = new RequestHandler(requestHandler as IRequestHandler, wrapper, proxy?.Credentials as NetworkCredential);


            browser.RequestHandler = fac;
            browser.LifeSpanHandler = new LifeSpanHandler(openPopupWithStandardBrowser);
            // Without a caller handler, no DownloadHandler is attached to the browser.
            if (iWBIDownloadHandler != null)
                browser.DownloadHandler = new DownloadHandler(iWBIDownloadHandler, wrapper);

            return wrapper;
        }

        public object LaunchBrowserForWindowsForms(string stAddress, object context, object requestHandler)
        {
            // Plain launch with no settings, download handler or proxy; popups stay inside the
            // embedded browser.
            return LaunchBrowserForWindowsFormsInternal(stAddress, context, requestHandler, null, null, false, false, null, null);
        }


        public IWBIChromiumWebBrowser LaunchBrowserForWindowsForms(string stAddress, WBIBrowserSettings wbiBrowserSettings = null)
        {
            return LaunchBrowserForWindowsFormsInternal(stAddress, null, null, wbiBrowserSettings, null, false, false, null, null);
        }

        public IWBIChromiumWebBrowser LaunchBrowserForWindowsForms(string stAddress, IWBIDownloadHandler iWBIDownloadHandle,
            bool allowCookies, bool openPopupWithStandardBrowser, string userAgentExtension, WBIBrowserSettings browsersettings = null, WebProxy proxy = null)
        {
            return LaunchBrowserForWindowsFormsInternal(stAddress, null, null, browsersettings, iWBIDownloadHandle, allowCookies, openPopupWithStandardBrowser, proxy, userAgentExtension);
        }

        public void InvokeOnUiThreadIfRequired(System.Windows.Forms.Control control, InvokeOnUiThreadIfRequiredAction action)
        {
            // Returns without running the action when the control is being disposed or has no
            // handle, since marshaling to it would fail.
            if (control.Disposing || control.IsDisposed || !control.IsHandleCreated)
            {
                return;
            }

            if (control.InvokeRequired)
            {
                // BeginInvoke queues the action and returns at once. The state is checked again on
                // the UI thread because the control may be disposed before the queued delegate
                // runs.
                control.BeginInvoke((Action)(() =>
                {
                    if (control.Disposing || control.IsDisposed || !control.IsHandleCreated)
                    {
                        return;
                    }

                    action.Invoke();
                }));
            }
            else
            {
                action.Invoke();
            }
        }

        private void Engine_Exiting()
        {
            Cef.Shutdown();
        }

        public IWBIResourceHandler ResourceHandlerFromString(string text, string fileExtension)
        {
            // Looks up the MIME type from the file extension and uses the default encoding with a
            // preamble.
            return new WBIResourceHandler(ResourceHandler.FromString(text, null, true, Cef.GetMimeType(fileExtension)));
        }

        public IWBIResourceHandler ResourceHandlerFromString(string text, Encoding encoding = null, bool includePreamble = true, string mimeType = "text/html")
        {
            return new WBIResourceHandler(ResourceHandler.FromString(text, encoding, includePreamble, mimeType));
        }

        public IWBIResourceHandler ResourceHandlerFromByteArray(byte[] data, string mimeType = null)
        {
            return new WBIResourceHandler(ResourceHandler.FromByteArray(data, mimeType));
        }

        public IWBIResourceHandler ResourceHandlerForErrorMessage(string errorMessage, HttpStatusCode statusCode)
        {
            return new WBIResourceHandler(ResourceHandler.ForErrorMessage(errorMessage, statusCode));
        }
    }
}
