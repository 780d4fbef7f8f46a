// Stands in for CefSharp's Cef, the browser engine's global state: it keeps the settings it was started with; no Chromium engine is run.
namespace CefSharp
{
	public static class Cef
	{
		public static bool IsInitialized { get; private set; }

		public static CefSettings Settings { get; private set; }

		public static bool Initialize(CefSettings settings)
		{
			Settings = settings;
			IsInitialized = true;
			return true;
		}

		/// <summary>
		/// Nothing is drawn by the stand-in, so there is no DPI scaling to turn on.
		/// </summary>
		public static void EnableHighDPISupport()
		{
		}

		public static void Shutdown()
		{
			IsInitialized = false;
		}

		/// <summary>
		/// The MIME type of a file extension, given with or without its dot.
		/// </summary>
		public static string GetMimeType(string extension)
		{
			return System.Web.MimeMapping.GetMimeMapping("file." + (extension ?? string.Empty).TrimStart('.'));
		}
	}
}
