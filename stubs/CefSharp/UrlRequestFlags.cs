// Stands in for CefSharp's UrlRequestFlags.
using System;

namespace CefSharp
{
	[Flags]
	public enum UrlRequestFlags
	{
		None = 0,
		AllowStoredCredentials = 1
	}
}
