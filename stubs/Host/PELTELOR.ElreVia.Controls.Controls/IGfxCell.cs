// Stands in for the host framework's IGfxCell.
using System;
using System.Collections.Generic;
using System.Drawing;

namespace PELTELOR.ElreVia.Controls.Controls
{
	public interface IGfxCell
	{
		Rectangle Bounds { get; }
		string Text { get; }
		bool Enabled { get; }
		bool Visible { get; }
		void Focus();
		IEnumerable<IGfxCell> Cells { get; }
		IGfxCell Parent { get; }
		IGfxCell GetChildAt(Point point);
		bool Contains(IGfxCell cell, bool recursive);
	}
}
