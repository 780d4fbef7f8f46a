/*
 * Holds the plug-in-facing data types of the browser integration: settings, loading-state and
 * navigation event arguments, a download item and a script result. Only the settings and the
 * script result can be changed from outside after construction.
 */
using CefSharp;
using System;

namespace PELTELOR.ElreVia.WebBrowserIntegration
{
    public class WBIBrowserSettings
    {
        /// <summary>
        /// CefState is the engine's tri-state of Default, Enabled and Disabled, so an engine type
        /// shows through this public class.
        /// </summary>
        public CefState Javascript { get; set; }
    }

    public class WBILoadingStateChangedEventArgs : EventArgs
    {
        /// <summary>
        /// The protected setters let only derived classes fill these. The base type has no
        /// constructor that sets them, so a bare base instance reports false for all three.
        /// </summary>
        public bool CanGoBack { get; protected set; }

        public bool CanGoForward { get; protected set; }

        public bool IsLoading { get; protected set; }
    }

    public class WBILoadingStateChangedEventArgs2 : WBILoadingStateChangedEventArgs
    {
        public WBILoadingStateChangedEventArgs2(bool canGoBack, bool canGoForward, bool canReload, bool isLoading)
        {
            CanGoBack = canGoBack;
            CanGoForward = canGoForward;
            CanReload = canReload;
            IsLoading = isLoading;
        }

        /// <summary>
        /// Set only by the constructor, unlike the three inherited values, which are assigned
        /// through protected setters.
        /// </summary>
        public bool CanReload { get; }
    }

    public class WBIBeforeBrowseEventArgs : EventArgs
    {
        public WBIBeforeBrowseEventArgs(bool userGesture, bool isRedirect, string url)
        {
            UserGesture = userGesture;
            IsRedirect = isRedirect;
            Url = url;
        }

        public bool UserGesture { get; }

        public bool IsRedirect { get; }

        public string Url { get; }
    }

    public class WBIDownloadItem
    {
        public WBIDownloadItem(string url)
        {
            Url = url;
        }

        public string Url { get; }
    }

    class WBIJavascriptResponse : IWBIJavascriptResponse
    {
        public string Message { get; set; }

        public object Result { get; set; }

        public bool Success { get; set; }
    }
}
