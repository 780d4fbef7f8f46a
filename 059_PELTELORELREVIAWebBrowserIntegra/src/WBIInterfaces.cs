using System;

namespace PELTELOR.ElreVia.WebBrowserIntegration
{
    /// <summary>
    /// A browser as the plug-ins see it, without the browser engine's own types.
    /// </summary>
    public interface IWBIWebBrowser : IDisposable
    {
        IWBIDisplayHandler DisplayHandler { get; set; }

        IWBIContextMenuHandler MenuHandler { get; set; }

        IWBIJavascriptObjectRepository JavascriptObjectRepository { get; }

        IWBIKeyboardHandler KeyboardHandler { get; set; }

        IWBIResourceHandlerFactory ResourceHandlerFactory { get; set; }

        event EventHandler<WBILoadingStateChangedEventArgs> LoadingStateChanged;

        void Back();

        void Copy();

        void ExecuteScriptAsync(string script);

        void Load(string uri);

        void LoadHtml(string html);

        void Reload();

        void SelectAll();
    }

    public interface IWBIWebBrowser2 : IWBIWebBrowser
    {
        event EventHandler<WBIBeforeBrowseEventArgs> BeforeBrowse;

        void Post(string url, byte[] postDataBytes, string contentType);

        void Forward();

        IWBIJavascriptResponse EvaluateScriptSync(string script, int timeout);

        string Address { get; }
    }

    /// <summary>
    /// Hands out the browser engine's object behind a wrapper.
    /// </summary>
    public interface IWBIWebbrowserExtension
    {
        object WrappedObject { get; }
    }

    /// <summary>
    /// The browser control that LaunchBrowserForWindowsForms opens; its WrappedObject is the control to show.
    /// </summary>
    public interface IWBIChromiumWebBrowser : IWBIWebBrowser2
    {
    }

    public interface IWBIDisplayHandler
    {
    }

    public interface IWBIContextMenuHandler
    {
    }

    public interface IWBIKeyboardHandler
    {
    }

    public interface IWBIResourceHandlerFactory
    {
    }

    public interface IWBIJavascriptObjectRepository
    {
    }

    public interface IWBIResourceHandler
    {
    }

    public interface IWBIJavascriptResponse
    {
        string Message { get; }

        object Result { get; }

        bool Success { get; }
    }

    /// <summary>
    /// Asked before a download starts: false cancels it.
    /// </summary>
    public interface IWBIDownloadHandler
    {
        bool OnBeforeDownload(IWBIChromiumWebBrowser browser, WBIDownloadItem downloadItem);
    }

    public delegate void InvokeOnUiThreadIfRequiredAction();
}
