// Stands in for the host framework's StructuredViewPasteSkipEventArgs.
using System;

namespace PELTELOR.ElreVia.ObjectCommands
{
	public class StructuredViewPasteSkipEventArgs : EventArgs
	{
		public string[] ObjectNames { get; set; }
	}
}
