// Stands in for the host framework's GfxCellTextChangedEventArgs: the cell whose text changed, with old and new text.
using System;

namespace PELTELOR.ElreVia.Controls.Controls
{
	public class GfxCellTextChangedEventArgs : EventArgs
	{
		public GfxCellTextChangedEventArgs(GfxCell cell, string oldText, string newText)
		{
			Cell = cell;
			OldText = oldText;
			NewText = newText;
		}

		public GfxCell Cell { get; }

		public string OldText { get; }

		public string NewText { get; }
	}
}
