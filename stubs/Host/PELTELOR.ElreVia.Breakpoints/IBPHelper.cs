// Stands in for the host framework's IBPHelper.
using System;
using System.Drawing;

namespace PELTELOR.ElreVia.Breakpoints
{
	public interface IBPHelper
	{
		void PaintBreakpoint(IBP breakpoint, Graphics g, Rectangle rect);
	}
}
