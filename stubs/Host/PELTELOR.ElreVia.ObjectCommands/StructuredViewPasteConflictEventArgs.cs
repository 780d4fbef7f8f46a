// Stands in for the host framework's StructuredViewPasteConflictEventArgs.
using System;

namespace PELTELOR.ElreVia.ObjectCommands
{
	public class StructuredViewPasteConflictEventArgs : EventArgs
	{
		public StructuredViewPasteConflictEventArgs(PasteConflict[] conflicts)
		{
			Conflicts = conflicts;
			OverwriteFlags = new bool[conflicts.Length];
		}

		public PasteConflict[] Conflicts { get; private set; }

		public bool[] OverwriteFlags { get; private set; }

		public bool Cancel { get; set; }

		public void SetOverwriteFlag(int nIndex, bool bOverwrite)
		{
			OverwriteFlags[nIndex] = bOverwrite;
		}
	}
}
