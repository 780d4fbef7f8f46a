// Stands in for the WebView2 browser control (Microsoft.Web.WebView2.WinForms), which needs the Windows browser runtime: an empty control; its browser loads no web page and shows no content.
using System;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;
using Microsoft.Web.WebView2.Core;

namespace Microsoft.Web.WebView2.WinForms
{
	public class WebView2 : Control
	{
		public CoreWebView2CreationProperties CreationProperties { get; set; }

		/// <summary>
		/// Null until EnsureCoreWebView2Async has run.
		/// </summary>
		public CoreWebView2 CoreWebView2 { get; private set; }

		public Color DefaultBackgroundColor { get; set; }

		public double ZoomFactor { get; set; } = 1.0;

		public Task EnsureCoreWebView2Async(object environment)
		{
			if (CoreWebView2 == null)
				CoreWebView2 = new CoreWebView2();
			return Task.FromResult(0);
		}

		public Uri Source
		{
			get { return CoreWebView2 != null && CoreWebView2.Source != null ? new Uri(CoreWebView2.Source) : null; }
			set
			{
				if (CoreWebView2 != null)
					CoreWebView2.Navigate(value.ToString());
			}
		}

		public void NavigateToString(string stHtml)
		{
			if (CoreWebView2 != null)
				CoreWebView2.NavigateToString(stHtml);
		}
	}
}
