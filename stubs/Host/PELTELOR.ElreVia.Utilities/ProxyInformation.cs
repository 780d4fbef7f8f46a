// Stands in for the host framework's ProxyInformation: it asks the system's proxy settings.
using System;
using System.Net;

namespace PELTELOR.ElreVia.Utilities
{
	public static class ProxyInformation
	{
		private static readonly Uri PROBE = new Uri("http://www.example.com/");

		/// <summary>
		/// The address of the proxy that web requests go through, or null when they go directly.
		/// </summary>
		public static string GetDefaultWebProxy()
		{
			IWebProxy proxy = WebRequest.GetSystemWebProxy();
			if (proxy == null || proxy.IsBypassed(PROBE))
				return null;
			Uri proxyUri = proxy.GetProxy(PROBE);
			return proxyUri == null || proxyUri == PROBE ? null : proxyUri.Authority;
		}
	}
}
