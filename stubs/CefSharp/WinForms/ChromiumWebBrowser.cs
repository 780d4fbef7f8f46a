// Stands in for CefSharp's WinForms browser control: a plain control that keeps the address it navigated to and its history.
// It renders nothing and runs no scripts; each navigation is first put to the request handler, which may cancel it, and is
// told to LoadingStateChanged. The address given to the constructor is loaded once the control's handle exists.
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace CefSharp.WinForms
{
	public class ChromiumWebBrowser : Control, IWebBrowser
	{
		private readonly List<string> _history = new List<string>();
		private int _nHistoryIndex = -1;
		private readonly string _stInitialAddress;
		private readonly MainFrame _mainFrame;
		private readonly Browser _browser = new Browser();

		public ChromiumWebBrowser(string address, IRequestContext requestContext = null)
		{
			_stInitialAddress = address;
			RequestContext = requestContext;
			_mainFrame = new MainFrame(this);
		}

		public event EventHandler<LoadingStateChangedEventArgs> LoadingStateChanged;

		public IRequestContext RequestContext { get; }

		public IBrowserSettings BrowserSettings { get; set; }

		public IRequestHandler RequestHandler { get; set; }

		public ILifeSpanHandler LifeSpanHandler { get; set; }

		public IDownloadHandler DownloadHandler { get; set; }

		public IDisplayHandler DisplayHandler { get; set; }

		public IContextMenuHandler MenuHandler { get; set; }

		public IKeyboardHandler KeyboardHandler { get; set; }

		public IResourceRequestHandlerFactory ResourceRequestHandlerFactory { get; set; }

		public IJavascriptObjectRepository JavascriptObjectRepository { get; } = new ObjectRepository();

		public string Address
		{
			get { return _nHistoryIndex >= 0 ? _history[_nHistoryIndex] : null; }
		}

		public void Load(string url)
		{
			Navigate(new Request { Url = url });
		}

		public void LoadHtml(string html)
		{
			Load("data:text/html;base64," + Convert.ToBase64String(Encoding.UTF8.GetBytes(html ?? string.Empty)));
		}

		public void Back()
		{
			if (_nHistoryIndex > 0)
				Show(_nHistoryIndex - 1);
		}

		public void Forward()
		{
			if (_nHistoryIndex < _history.Count - 1)
				Show(_nHistoryIndex + 1);
		}

		public void Reload()
		{
			if (_nHistoryIndex >= 0)
				Show(_nHistoryIndex);
		}

		/// <summary>
		/// No page content is shown, so there is nothing to copy.
		/// </summary>
		public void Copy()
		{
		}

		public void SelectAll()
		{
		}

		/// <summary>
		/// The stand-in has no script engine: the script is not run.
		/// </summary>
		public void ExecuteScriptAsync(string script)
		{
		}

		public IFrame GetMainFrame()
		{
			return _mainFrame;
		}

		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);
			if (Address == null && !string.IsNullOrEmpty(_stInitialAddress))
				Load(_stInitialAddress);
		}

		private void Navigate(IRequest request)
		{
			if (RequestHandler != null && RequestHandler.OnBeforeBrowse(this, _browser, _mainFrame, request, false, false))
				return;
			_history.RemoveRange(_nHistoryIndex + 1, _history.Count - _nHistoryIndex - 1);
			_history.Add(request.Url);
			Show(_history.Count - 1);
		}

		private void Show(int nIndex)
		{
			_nHistoryIndex = nIndex;
			LoadingStateChanged?.Invoke(this, new LoadingStateChangedEventArgs(_browser, nIndex > 0, nIndex < _history.Count - 1, true));
			LoadingStateChanged?.Invoke(this, new LoadingStateChangedEventArgs(_browser, nIndex > 0, nIndex < _history.Count - 1, false));
		}

		private class Browser : IBrowser
		{
			public bool IsPopup
			{
				get { return false; }
			}
		}

		private class ObjectRepository : IJavascriptObjectRepository
		{
		}

		private class MainFrame : IFrame
		{
			private readonly ChromiumWebBrowser _owner;

			internal MainFrame(ChromiumWebBrowser owner)
			{
				_owner = owner;
			}

			public IRequest CreateRequest(bool initializePostData)
			{
				Request request = new Request();
				if (initializePostData)
					request.InitializePostData();
				return request;
			}

			public void LoadRequest(IRequest request)
			{
				_owner.Navigate(request);
			}

			public Task<JavascriptResponse> EvaluateScriptAsync(string script)
			{
				return Task.FromResult(new JavascriptResponse { Success = false, Message = "The stand-in browser runs no scripts." });
			}
		}
	}
}
