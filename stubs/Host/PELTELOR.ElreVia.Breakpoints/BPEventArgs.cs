// Stands in for the host framework's BPEventArgs.
using System;

namespace PELTELOR.ElreVia.Breakpoints
{
	public class BPEventArgs : EventArgs
	{
		public BPEventArgs(IBP breakpoint)
		{
			Breakpoint = breakpoint;
		}

		public IBP Breakpoint { get; }
	}
}
