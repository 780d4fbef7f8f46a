// Stands in for the SFC graphical editor's SFCVirtualCell: a placeholder cell that keeps the place of an element shown on the other side only.
using System;
using System.Drawing;

namespace PELTELOR.ElreVia.SFCEditor
{
	public class SFCVirtualCell : SFCCell
	{
		public SFCVirtualCell(SFCGfxAdapter adapter)
		{
		}

		public void ConnectionLine(int nLineX, int nLineY, int nLineHeight)
		{
			LineX = nLineX;
			LineY = nLineY;
			LineHeight = nLineHeight;
		}

		public void SetSelectionRectangle(Rectangle rect)
		{
			BoundingBoxWithSubelements = rect;
		}
	}
}
