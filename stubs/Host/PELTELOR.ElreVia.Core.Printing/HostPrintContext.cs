// Stands in for the host framework's print context: the graphics of one sheet and its page rectangles.
using System;
using System.Drawing;

namespace PELTELOR.ElreVia.Core.Printing
{
	public class HostPrintContext : IPrintContext
	{
		public HostPrintContext(Graphics graphics, Rectangle fullPageRect, Rectangle thisPageRect)
		{
			Graphics = graphics;
			FullPageRect = fullPageRect;
			ThisPageRect = thisPageRect;
		}

		public Graphics Graphics { get; private set; }

		public Rectangle FullPageRect { get; private set; }

		public Rectangle ThisPageRect { get; private set; }
	}
}
