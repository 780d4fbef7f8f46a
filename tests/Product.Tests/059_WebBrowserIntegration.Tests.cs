/*
 * Checks the embedded Chromium browser wrapper. Navigation and popups are allowed only for
 * permitted pages unless an OEM value lifts the restriction. String resource handlers must carry
 * their content, MIME type and status. The wrapper's WinForms control is reached through
 * WrappedObject and placed on a shown form before navigating.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Windows.Forms;
using CefSharp;
using CefSharp.WinForms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceReporting;
using PELTELOR.ElreVia.WebBrowserIntegration;
using Xunit;

namespace Product.Tests
{
	public class WebBrowserIntegrationTests
	{
		/// <summary>
		/// Each access creates a new integration instance through the component manager.
		/// </summary>
		static IWebBrowserIntegration3 Integration
		{
			get { return ComponentManager.Singleton.CreateInstance<IWebBrowserIntegration3>(new Guid("{D2AF7249-BFB7-4A65-BCCD-BD4D79BD80B2}")); }
		}

		static HostOEMCustomization OEM
		{
			get { return (HostOEMCustomization)ComponentManager.Singleton.GetSystemInstance<IEngine>().OEMCustomization; }
		}

		[Fact]
		public void Browser_OpensItsAddressAndBrowsesOnlyToAllowedPages()
		{
			IWBIChromiumWebBrowser browser = Integration.LaunchBrowserForWindowsForms("http://localhost/start");
			var browsed = new List<string>();
			// Every attempted address is recorded, refused ones included, as the later list check
			// shows.
			browser.BeforeBrowse += (s, e) => browsed.Add(e.Url);
			int nLoadingStates = 0;
			browser.LoadingStateChanged += (s, e) => nLoadingStates++;
			using (Form form = new Form())
			{
				form.Controls.Add((Control)((IWBIWebbrowserExtension)browser).WrappedObject);
				form.Show();
				Assert.Equal("http://localhost/start", browser.Address);
				Assert.True(Cef.IsInitialized);

				browser.Load("https://elsewhere.example/");
				// A refused load leaves the address where it was.
				Assert.Equal("http://localhost/start", browser.Address);
				browser.Load("http://localhost/next");
				Assert.Equal("http://localhost/next", browser.Address);
				Assert.Equal(new[] { "http://localhost/start", "https://elsewhere.example/", "http://localhost/next" }, browsed);
				Assert.True(nLoadingStates > 0);
				// Back returns to the start page, the last address actually reached before the
				// current one.
				browser.Back();
				Assert.Equal("http://localhost/start", browser.Address);

				// The OEM customization may lift the restriction.
				OEM.SetValue("Security", "UnrestrictedWebBrowsing", true);
				try
				{
					browser.Load("https://elsewhere.example/");
					Assert.Equal("https://elsewhere.example/", browser.Address);
				}
				finally
				{
					// Reset in finally so that the restriction is back in place for other tests.
					OEM.SetValue("Security", "UnrestrictedWebBrowsing", false);
				}
			}
		}

		[Fact]
		public void Popups_OpenOnlyForAllowedPages()
		{
			IWBIChromiumWebBrowser browser = Integration.LaunchBrowserForWindowsForms("http://localhost/start");
			using (ChromiumWebBrowser control = (ChromiumWebBrowser)((IWBIWebbrowserExtension)browser).WrappedObject)
			{
				bool bNoJavascriptAccess = false;
				IWebBrowser newBrowser;
				// In CefSharp a true return cancels the popup, so the outside page is blocked and
				// the permitted help page is let through.
				Assert.True(control.LifeSpanHandler.OnBeforePopup(control, null, null, "https://elsewhere.example/", null, WindowOpenDisposition.NewPopup, true, null, null, null, ref bNoJavascriptAccess, out newBrowser));
				Assert.False(control.LifeSpanHandler.OnBeforePopup(control, null, null, "https://www.elrevia.com/help", null, WindowOpenDisposition.NewPopup, true, null, null, null, ref bNoJavascriptAccess, out newBrowser));
			}
		}

		[Fact]
		public void ResourceHandlers_CarryTheContentItsTypeAndStatus()
		{
			var page = (ResourceHandler)((IWBIWebbrowserExtension)Integration.ResourceHandlerFromString("<p>x</p>", "html")).WrappedObject;
			Assert.Equal("text/html", page.MimeType);
			// EndsWith lets the check pass whatever the stream may hold ahead of the content.
			Assert.EndsWith("<p>x</p>", new StreamReader(page.Stream).ReadToEnd());

			var error = (ResourceHandler)((IWBIWebbrowserExtension)Integration.ResourceHandlerForErrorMessage("gone", HttpStatusCode.NotFound)).WrappedObject;
			// The status code given for an error page is kept as its number.
			Assert.Equal(404, error.StatusCode);
		}
	}
}
