// Stands in for CefSharp's CefSettings: the settings the browser engine is started with.
using System.Collections.Generic;

namespace CefSharp
{
	public class CefSettings
	{
		public bool IgnoreCertificateErrors { get; set; }

		public bool PersistSessionCookies { get; set; }

		public int RemoteDebuggingPort { get; set; }

		public string BrowserSubprocessPath { get; set; }

		public string LogFile { get; set; }

		public CommandLineArgDictionary CefCommandLineArgs { get; } = new CommandLineArgDictionary();

		public void DisableGpuAcceleration()
		{
			CefCommandLineArgs["disable-gpu"] = "1";
		}
	}
}
