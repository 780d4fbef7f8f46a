// Stands in for the host framework's Debug helper: it writes an exception's stack trace to the trace listeners.
using System;

namespace PELTELOR.ElreVia.Controls.Utilities
{
	public static class Debug
	{
		public static void WriteStackTrace(Exception exception)
		{
			System.Diagnostics.Trace.WriteLine(exception);
		}
	}
}
