/*
 * A renderer that draws a cell as a push button with the cell's text on it. It reuses the string
 * conversion, string format, colours and font style of LabelTreeTableViewRenderer. The shared
 * NormalString instance is created without path ellipses.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
	/// <summary>
	/// TreeTableViewRenderer für LabelTreeTableViewRenderer Stringdarstellung
	/// </summary>
	internal class MyButtonTreeTableViewRenderer : LabelTreeTableViewRenderer
	{
        public static ITreeTableViewRenderer NormalString { get; } = new MyButtonTreeTableViewRenderer(false);

        public MyButtonTreeTableViewRenderer(bool bPathEllipses) :base(bPathEllipses)
        {
        }

	    /// <summary>
	    /// A null node, or a node without a view, throws. Null or empty text draws nothing, not
	    /// even the button, so such a cell stays blank.
	    /// </summary>
	    public override void DrawCell(TreeTableViewNode node, int nModelColumnIndex, Graphics g)
	    {
	        if (node == null)
	        {
	            throw new ArgumentNullException(nameof(node));
	        }

	        TreeTableView view = node.View;

	        if (view == null)
	        {
	            throw new ArgumentException("The node is not associated with a view.");
	        }

	        string stText = ConvertToString(node.CellValues[nModelColumnIndex]);
	        if (stText == null || stText == String.Empty)
            {
		        return;
	        }

	        StringFormat stringFormat = GetStringFormat(view, nModelColumnIndex);

	        // Get the text box rectangle that need to be drawn within.
	        Rectangle rectCell = node.GetBounds(nModelColumnIndex, CellBoundsPortion.Label);
	        // Insets the label rectangle by one pixel on each side. For example, a 100x20
	        // rectangle at (10,5) becomes 98x18 at (11,6). If no width or height remains, nothing
	        // is drawn.
	        rectCell.X += 1;
	        rectCell.Width -= 2;
	        rectCell.Y += 1;
	        rectCell.Height -= 2;

	        if (rectCell.Width <= 0)
	        {
	            return;
	        }

	        if (rectCell.Height <= 0)
	        {
	            return;
	        }

            using (Brush backgroundBrush = GetBackColorBrush(node, nModelColumnIndex))
            {
                g.FillRectangle(backgroundBrush, rectCell);
            }

	            // The order is background first, then the button face, then the text, so the text
	            // stays on top of the button.
	            ControlPaint.DrawButton(g,rectCell,ButtonState.Normal);

            // The brush and the derived font are created for each cell and disposed right after
            // the text is drawn.
            using (Brush foregroundBrush = GetForeColorBrush(node, nModelColumnIndex))
            using (Font textBoxFont = new Font(view.Font, GetFontStyle(node, nModelColumnIndex)))
            {
                g.DrawString(stText, textBoxFont, foregroundBrush, rectCell, stringFormat);
            }
        }
	}
}
