// Stands in for the SFC graphical editor's SFCCell (the editor is not in the repository): a laid-out element with its bounds and diff marks.
using System;
using System.Drawing;

namespace PELTELOR.ElreVia.SFCEditor
{
	public class SFCCell
	{
		public object Tag { get; set; }

		public Rectangle Bounds { get; set; }

		public Size Size { get; set; }

		public Rectangle BoundingBoxElement
		{
			get { return Bounds; }
		}

		public Rectangle BoundingBoxWithSubelements { get; set; }

		public int LineX { get; set; }

		public int LineY { get; set; }

		public int LineHeight { get; set; }

		public bool Added { get; set; }

		public bool Changed { get; set; }

		public bool Deleted { get; set; }

		public bool Accepted { get; set; }
	}
}
