/*
 * Draws a numeric cell as a percentage with two decimals. Background, fore color, font style and
 * alignment come from the base renderer's rules for the view node, and it never falls back to the
 * base DrawCell.
 */
using System;

using PELTELOR.ElreVia.Controls.Controls;

using System.Drawing;

namespace PELTELOR.ElreVia.CodeSpy.Compare
{
    sealed class PercentageTreeTableViewRenderer : LabelTreeTableViewRenderer
    {
        private static ITreeTableViewRenderer s_renderer = new PercentageTreeTableViewRenderer();

        /// <summary>
        /// Initiates a new instance.
        /// </summary>
        public PercentageTreeTableViewRenderer()
            : base(false)
        {
        }
        /// <summary>
        /// Draws the specified node's cell at the given column.
        /// </summary>
        /// <param name="node"></param>
        /// <param name="nColumnIndex"></param>
        /// <param name="g"></param>
        public override void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }
            if (g == null)
            {
                throw new ArgumentNullException("g");
            }

            TreeTableView ttv = node.View;
            if (ttv == null)
            {
                throw new ArgumentException("The node is not associated with a view.");
            }

            // The cell value must be a boxed double. A boxed int or any other type makes this
            // unboxing cast throw InvalidCastException.
            double value = (double)node.CellValues[nColumnIndex];

            Rectangle bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.ToEnd);

            // Formatting uses the current culture, so 3 gives 3.00% and 12.5 gives 12.50%.
            // Cultures with a comma decimal separator get 12,50%.
            string text = string.Format("{0:0.00}%", value);

            StringFormat stringFormat = GetStringFormat(ttv, nColumnIndex);

            // Both the background and the text stop 2 pixels short of the cell's right edge.
            bounds.Width -= 2;
            using (Brush backBrush = GetBackColorBrush(node, nColumnIndex))
            {
                g.FillRectangle(backBrush, bounds);
            }
            using (Brush brush = GetForeColorBrush(node, nColumnIndex))
            {
                using (Font font = new Font(ttv.Font, GetFontStyle(node, nColumnIndex)))
                {
                    g.DrawString(text, font, brush, bounds, stringFormat);
                }
            }
        }
        /// <summary>
        /// Gets the shared Renderer instance.
        /// </summary>
        public static ITreeTableViewRenderer Renderer => s_renderer;
    }
}
