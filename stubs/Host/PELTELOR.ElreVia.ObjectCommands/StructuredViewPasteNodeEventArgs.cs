// Stands in for the host framework's StructuredViewPasteNodeEventArgs.
using System;

namespace PELTELOR.ElreVia.ObjectCommands
{
	public class StructuredViewPasteNodeEventArgs : EventArgs
	{
		public string Name { get; set; }

		public Guid ObjectGuid { get; set; }

		public Exception Exception { get; set; }
	}
}
