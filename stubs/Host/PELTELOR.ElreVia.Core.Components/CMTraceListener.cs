// Stands in for the host framework's CMTraceListener: it shows the component manager's trace on the console while the installer listens.
using System;
using System.Diagnostics;

namespace PELTELOR.ElreVia.Core.Components
{
	public class CMTraceListener : TraceListener
	{
		public static readonly CMTraceListener SINGLETON = new CMTraceListener();

		public override void Write(string message)
		{
			Console.Write(message);
		}

		public override void WriteLine(string message)
		{
			Console.WriteLine(message);
		}
	}
}
