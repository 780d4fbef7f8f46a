// Stands in for the host framework's GfxCellEventArgs: names the cell added to, changed in or removed from the control.
using System;

namespace PELTELOR.ElreVia.Controls.Controls
{
	public class GfxCellEventArgs : EventArgs
	{
		public GfxCellEventArgs(GfxCell cell)
		{
			Cell = cell;
		}

		public GfxCell Cell { get; }
	}
}
