// Stands in for the host framework's IBPHelper2.
using System;
using System.Drawing;

namespace PELTELOR.ElreVia.Breakpoints
{
	public interface IBPHelper2 : IBPHelper
	{
		void PaintBreakpoint(IBP breakpoint, string stInstancePath, Graphics g, Rectangle rect);
	}
}
