/*
 * Declares the browser services that plug-ins reach through the component manager. These cover
 * opening an embedded browser in a Windows Forms host, running an action on a control's UI thread,
 * and building resource handlers that answer requests from text, bytes or an error message.
 */
using PELTELOR.ElreVia.WebBrowserIntegration;
using System.Net;
using System.Text;

namespace PELTELOR.ElreVia.DeviceReporting
{
    /// <summary>
    /// The embedded web browser that plug-ins open through the component manager.
    /// </summary>
    public interface IWebBrowserIntegration3
    {
        /// <summary>
        /// This overload takes and returns plain objects, so callers get no compile-time check of
        /// context, requestHandler or the result.
        /// </summary>
        object LaunchBrowserForWindowsForms(string stAddress, object context, object requestHandler);

        IWBIChromiumWebBrowser LaunchBrowserForWindowsForms(string stAddress, WBIBrowserSettings wbiBrowserSettings = null);

        IWBIChromiumWebBrowser LaunchBrowserForWindowsForms(string stAddress, IWBIDownloadHandler iWBIDownloadHandle,
            bool allowCookies, bool openPopupWithStandardBrowser, string userAgentExtension, WBIBrowserSettings browsersettings = null, WebProxy proxy = null);

        void InvokeOnUiThreadIfRequired(System.Windows.Forms.Control control, InvokeOnUiThreadIfRequiredAction action);

        /// <summary>
        /// Takes a file extension where the next overload takes a MIME type, which there defaults
        /// to text/html with a preamble included.
        /// </summary>
        IWBIResourceHandler ResourceHandlerFromString(string text, string fileExtension);

        IWBIResourceHandler ResourceHandlerFromString(string text, Encoding encoding = null, bool includePreamble = true, string mimeType = "text/html");

        IWBIResourceHandler ResourceHandlerFromByteArray(byte[] data, string mimeType = null);

        IWBIResourceHandler ResourceHandlerForErrorMessage(string errorMessage, HttpStatusCode statusCode);
    }
}
