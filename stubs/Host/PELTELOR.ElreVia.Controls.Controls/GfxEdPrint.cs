// Stands in for the host framework's GfxEdPrint: prints the canvas of a graphics editor control.
using System;

namespace PELTELOR.ElreVia.Controls.Controls
{
	public class GfxEdPrint
	{
		public GfxEdPrint(GfxEdControl control)
		{
			Control = control;
		}

		public GfxEdControl Control { get; }

		/// <summary>
		/// Prints the control's canvas, scaled by the zoom factor, into the page rectangle; gives the height of the page it took.
		/// </summary>
		public void PrintPage(System.Drawing.Graphics graphics, System.Drawing.Rectangle pageRect, float zoomFactor, out int nConsumedHeight)
		{
			System.Drawing.Drawing2D.GraphicsState state = graphics.Save();
			graphics.TranslateTransform(pageRect.Left, pageRect.Top);
			graphics.ScaleTransform(zoomFactor, zoomFactor);
			Control.Print(new System.Windows.Forms.PaintEventArgs(graphics, new System.Drawing.Rectangle(System.Drawing.Point.Empty, Control.CanvasSize)));
			graphics.Restore(state);
			nConsumedHeight = Math.Min(pageRect.Height, (int)Math.Ceiling(Control.CanvasSize.Height * zoomFactor));
		}
	}
}
