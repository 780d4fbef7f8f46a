/*
 * Adapts a CefSharp IWebBrowser to the WBI browser interfaces. Navigation, clipboard and script
 * calls pass straight through to the wrapped browser. Each handler property wraps the given WBI
 * handler in an adapter, keeps that adapter and installs it on the browser, so the getter returns
 * the original object. Loading-state changes and navigations are raised again as WBI events:
 * LoadingStateChanged only after AttachToEvents has run, and BeforeBrowse whenever RequestHandler
 * calls OnBeforeBrowse.
 */
using PELTELOR.ElreVia.WebBrowserIntegration;
using CefSharp;
using System;
using System.Collections.Specialized;
using PELTELOR.ElreVia;

namespace PELTELOR.ElreVia.WebBrowserIntegration
{
    class WBIWebBrowser : IWBIWebBrowser2, IWBIWebbrowserExtension
    {
        WBIDisplayHandler _displayHandler;
        WBIContextMenuHandler _menuHandler;
        WBIKeyboardHandler _keyboardHandler;
        WBIResourceRequestHandlerFactory _resourceHandlerFactory;



        /// <summary>
        /// The CefSharp browser that every member forwards to; Dispose disposes it.
        /// </summary>
        protected IWebBrowser _wrappedObject; 

        public WBIWebBrowser(IWebBrowser wrappedObject)
        {
            _wrappedObject = wrappedObject;
        }

        public object WrappedObject
        {
            get { return _wrappedObject; }
        }

        /// <summary>
        /// Until this runs, OnLoadingStateChanged is not subscribed and LoadingStateChanged never
        /// fires; DetachFromEvents removes the same subscription.
        /// </summary>
        protected virtual void AttachToEvents()
        {
            _wrappedObject.LoadingStateChanged += OnLoadingStateChanged;
        }

        protected virtual void DetachFromEvents()
        {
            _wrappedObject.LoadingStateChanged -= OnLoadingStateChanged;
        }

        private void OnLoadingStateChanged(object sender, LoadingStateChangedEventArgs e)
        {
            // Copies the four CefSharp flags into the WBI argument type and passes the original
            // sender on unchanged.
            if (LoadingStateChanged != null)
                LoadingStateChanged(sender, new WBILoadingStateChangedEventArgs2(e.CanGoBack, e.CanGoForward, e.CanReload, e.IsLoading));
        }

        #region IWBIWebBrowser Members

        public IWBIDisplayHandler DisplayHandler
        {
            get
            {
                return _displayHandler?.WrappedObject;
            }
            set
            {
                // Each set builds a fresh adapter and replaces the one on the browser; the getter
                // returns null until a handler has been set.
                _displayHandler = new WBIDisplayHandler(value);
                _wrappedObject.DisplayHandler = _displayHandler;
            }
        }

        public IWBIContextMenuHandler MenuHandler
        {
            get
            {
                return _menuHandler?.WrappedObject;
            }
            set
            {
                _menuHandler = new WBIContextMenuHandler(value);
                _wrappedObject.MenuHandler = _menuHandler;
            }
        }

        public IWBIJavascriptObjectRepository JavascriptObjectRepository
        {
            get
            {
                // Each read creates a new wrapper around the same CefSharp repository, so two
                // reads give different objects.
                return new WBIJavascriptObjectRepository(_wrappedObject.JavascriptObjectRepository);
            }
        }

        public IWBIKeyboardHandler KeyboardHandler
        {
            get
            {
                return _keyboardHandler?.WrappedObject;
            }
            set
            {
                _keyboardHandler = new WBIKeyboardHandler(value);
                _wrappedObject.KeyboardHandler = _keyboardHandler;
            }
        }


        public IWBIResourceHandlerFactory ResourceHandlerFactory
        {
            get
            {
                return _resourceHandlerFactory?.WrappedObject;
            }
            set
            {
                _resourceHandlerFactory = new WBIResourceRequestHandlerFactory(value);
                _wrappedObject.ResourceRequestHandlerFactory = _resourceHandlerFactory;
            }
        }

        public event EventHandler<WBILoadingStateChangedEventArgs> LoadingStateChanged;

        public event EventHandler<WBIBeforeBrowseEventArgs> BeforeBrowse;

        public void Back()
        {
            _wrappedObject.Back();
        }

        public void Copy()
        {
            _wrappedObject.Copy();
        }

        public void ExecuteScriptAsync(string script)
        {
            _wrappedObject.ExecuteScriptAsync(script);
        }

        public void Load(string uri)
        {
            _wrappedObject.Load(uri);
        }

        public void LoadHtml(string html)
        {
            _wrappedObject.LoadHtml(html);
        }

        public void Reload()
        {
            _wrappedObject.Reload();
        }

        public void SelectAll()
        {
            _wrappedObject.SelectAll();
        }


        #endregion

        #region IDisposable Members

        /// <summary>
        /// Disposes the wrapped browser, which this object owns.
        /// </summary>
        public void Dispose()
        {
            _wrappedObject.Dispose();
        }
        #endregion

        #region IWBIWebBrowser Members
        public void Post(string url, byte[] postDataBytes, string contentType)
        {
            var frame = _wrappedObject.GetMainFrame();
            var request = frame.CreateRequest(initializePostData: true);
            request.Url = url;
            request.Method = "POST";
            // Allows the request to send credentials stored by the browser.
            request.Flags = UrlRequestFlags.AllowStoredCredentials;
            request.InitializePostData();

            var postData = request.PostData.CreatePostDataElement();
            postData.Bytes = postDataBytes;
            request.PostData.AddElement(postData);

            // The collection assigned below replaces all request headers, so Content-Type is the
            // only header set here.
            var headers = new NameValueCollection();
            headers.Add("Content-Type", contentType);

            request.Headers = headers;

            // Loading through the main frame makes the page navigate to the response of the POST.
            frame.LoadRequest(request);
        }

        public void Forward()
        {
            _wrappedObject.Forward();
        }

        /// <summary>
        /// Blocks the calling thread for at most timeout milliseconds while the script runs in the
        /// main frame. The continuation copies Message, Result and Success into the response, so
        /// these are filled only if evaluation finishes before the wait ends; otherwise the object
        /// comes back with whatever the continuation has set so far.
        /// </summary>
        public IWBIJavascriptResponse EvaluateScriptSync(string script, int timeout)
        {
            WBIJavascriptResponse response = new WBIJavascriptResponse();
            _wrappedObject.GetMainFrame().EvaluateScriptAsync(script).ContinueWith(task =>
                {
                    response.Message = task.Result.Message;
                    response.Result = task.Result.Result;
                    response.Success = task.Result.Success;
                    return task.Result;
                }).Wait(timeout);
            return response;
        }

        /// <summary>
        /// RequestHandler.OnBeforeBrowse calls this before it checks each navigation, so listeners
        /// also receive URLs that are later blocked.
        /// </summary>
        public void OnBeforeBrowse(bool userGesture, bool isRedirect, string url)
        {
           BeforeBrowse?.Invoke(this, new WBIBeforeBrowseEventArgs(userGesture, isRedirect, url));
        }


        public string Address
        {
            get { return _wrappedObject.Address; }
        }
        #endregion
    }
}
