// Stands in for the host framework's DanglingCellsArea: the canvas area of cells being dragged in.
using System;
using System.Drawing;

namespace PELTELOR.ElreVia.Controls.Controls
{
	public class DanglingCellsArea
	{
		public DanglingCellsArea(Rectangle rectangle)
			: this(rectangle, false)
		{
		}

		public DanglingCellsArea(Rectangle rectangle, bool bFixed)
		{
			Rectangle = rectangle;
			Fixed = bFixed;
		}

		public bool Fixed { get; }

		public Rectangle Rectangle { get; }
	}
}
