/*
 * Draws, measures and lays out tree-table cells whose values are RedundancyTreeTableNodeData. Each
 * cell's label area is laid out left to right as an optional image, then the decorating icons in
 * array order, then the text. When there are no icons at all, the text is instead indented by 5
 * pixels. DrawCell, GetPreferredWidth and GetEditableArea each repeat this offset arithmetic, so a
 * change in one must be mirrored in the others. Cell values of any other type draw nothing and
 * report zero width, the full label bounds and an empty string.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using System.Drawing;

namespace PELTELOR.ElreVia.Redundancy
{
    // This class provides for rendering values inside the tree control
    class RedundancyTreeTableViewRenderer : ITreeTableViewRenderer
    {
        /// <summary>
        /// The renderer keeps no per-instance state, so a single shared instance serves every view.
        /// </summary>
        internal static readonly RedundancyTreeTableViewRenderer Singleton = new RedundancyTreeTableViewRenderer();

        // The string format to be used for drawing and measuring strings
        private static readonly StringFormat STRING_FORMAT;

        /// <summary>
        /// Drawing and measuring share this one format, so measured widths match the drawn text. It
        /// uses no wrapping, vertical centring and ellipsis trimming. Trailing spaces count towards
        /// the width, and '&amp;' is drawn literally instead of being treated as a hotkey prefix.
        /// </summary>
        static RedundancyTreeTableViewRenderer()
        {
            STRING_FORMAT = new StringFormat(StringFormat.GenericTypographic);
            STRING_FORMAT.Alignment = StringAlignment.Near;
            STRING_FORMAT.FormatFlags = StringFormatFlags.MeasureTrailingSpaces | StringFormatFlags.NoWrap;
            STRING_FORMAT.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.None;
            STRING_FORMAT.LineAlignment = StringAlignment.Center;
            STRING_FORMAT.Trimming = StringTrimming.EllipsisCharacter;
        }

        #region ITreeTableViewRenderer Members

        public void DrawCell(TreeTableViewNode node, int nColumnIndex, System.Drawing.Graphics g)
        {
            if (node == null)
            {
                throw new System.ArgumentNullException("node");
            }
            if (g == null)
            {
                throw new System.ArgumentNullException("g");
            }

            TreeTableView view = node.View;
            if (view == null)
            {
                throw new System.ArgumentException("The node is not associated with a view.");
            }

            // A value of any other type yields null and nothing is drawn.
            RedundancyTreeTableNodeData data = node.CellValues[nColumnIndex] as RedundancyTreeTableNodeData;

            // Get the drawing area of the cell
            Rectangle bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Label);

            // Is there a valid value?
            if (data != null)
            {
                // Is there an icon resp. are there decorating icons?
                if ((data.ComplexIcon != null) || ((data.DecoratingIcons != null) && (data.DecoratingIcons.Length > 0)))
                {
                    // Each icon takes a slot of its width plus 4 pixels and is drawn 2 pixels into
                    // it, vertically centred. For example, with bounds X=10, W=100, a 16-pixel
                    // image is drawn at x=12 and the text area shrinks to X=30, W=80. A 16-pixel
                    // decorating icon after it is drawn at x=32, leaving X=50, W=60.
                    Rectangle iconRect;
                    // Draw possible complex icon
                    if (data.ComplexIcon != null)
                    {
                        iconRect = new Rectangle(bounds.Left + 2, bounds.Top + (bounds.Height - data.ComplexIcon.Height) / 2,
                                                 data.ComplexIcon.Width, data.ComplexIcon.Height);
                        g.DrawImage(data.ComplexIcon, iconRect);
                        bounds.X += data.ComplexIcon.Width + 4;
                        bounds.Width -= data.ComplexIcon.Width + 4;
                    }
                    // Draw possible decorating icons
                    if (data.DecoratingIcons != null)
                    {
                        foreach (var iconToDraw in data.DecoratingIcons)
                        {
                            iconRect = new Rectangle(bounds.Left + 2, bounds.Top + (bounds.Height - iconToDraw.Height) / 2,
                                                     iconToDraw.Width, iconToDraw.Height);
                            g.DrawIcon(iconToDraw, iconRect);
                            bounds.X += iconToDraw.Width + 4;
                            bounds.Width -= iconToDraw.Width + 4;
                        }
                    }
                }
                else
                {
                    // The 5-pixel indent is used only when there is neither an image nor any
                    // decorating icon.
                    bounds.X += 5;
                    bounds.Width -= 5;
                }

                // Draw background
                using (System.Drawing.Brush backColorBrush = new System.Drawing.SolidBrush(data.BackColor))
                {
                    // The background is filled only after the icons are drawn and only over the
                    // remaining text area, so it never covers them.
                    g.FillRectangle(backColorBrush, bounds);
                }

                // Finally draw text
                using (System.Drawing.Brush textBrush = new System.Drawing.SolidBrush(data.ForeColor))
                {
                    // The font is derived from the view's font with the cell's style and is
                    // disposed after drawing.
                    using (System.Drawing.Font textFont = new System.Drawing.Font(view.Font, data.FontStyle))
                    {
                        g.DrawString(data.Text, textFont, textBrush, bounds, STRING_FORMAT);
                    }
                }
            }
        }

        public int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, System.Drawing.Graphics g)
        {
            if (node == null)
            {
                throw new System.ArgumentNullException("node");
            }
            if (g == null)
            {
                throw new System.ArgumentNullException("g");
            }

            TreeTableView view = node.View;
            if (view == null)
            {
                throw new System.ArgumentException("The node is not associated with a view.");
            }

            RedundancyTreeTableNodeData data = node.CellValues[nColumnIndex] as RedundancyTreeTableNodeData;

            // A cell value of another type draws nothing, so it needs no width.
            if (data == null)
            {
                return 0;
            }

            // The sum mirrors DrawCell's layout. For example, a 16-pixel image and two 16-pixel
            // decorating icons give 3 × (16 + 4) = 60 pixels before the text.
            int preferredWidth = 0;

            // Any icon added?
            if (data.ComplexIcon != null)
            {
                preferredWidth += data.ComplexIcon.Width + 4;
            }
            if (data.DecoratingIcons != null)
            {
                foreach (var iconToDraw in data.DecoratingIcons)
                {
                    preferredWidth += iconToDraw.Width + 4;
                }
            }
            // Zero means no icons were added, so the same 5-pixel indent as DrawCell applies.
            if (preferredWidth == 0)
            {
                preferredWidth += 5;
            }

            // Get the width of the displayed text
            using (Font textFont = new Font(view.Font, data.FontStyle))
            {
                // The fractional measured width is truncated by the cast.
                preferredWidth += (int) g.MeasureString(data.Text, textFont, -1, STRING_FORMAT).Width;
            }

            return preferredWidth;
        }

        /// <summary>
        /// Returns the rectangle DrawCell uses for the text: the label bounds minus the icon slots
        /// or the 5-pixel indent.
        /// </summary>
        public Rectangle GetEditableArea(TreeTableViewNode node, int nColumnIndex, System.Drawing.Graphics g)
        {
            if (node == null)
            {
                throw new System.ArgumentNullException("node");
            }

            RedundancyTreeTableNodeData data = node.CellValues[nColumnIndex] as RedundancyTreeTableNodeData;

            // Get the drawing area of the cell
            Rectangle bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Label);

            // A cell value of another type has no icons, so the whole cell area is returned.
            if (data == null)
            {
                // Without icons or an indent to subtract, the whole label area is editable.
                return bounds;
            }

            if ((data.ComplexIcon != null) || ((data.DecoratingIcons != null) && (data.DecoratingIcons.Length > 0)))
            {
                if (data.ComplexIcon != null)
                {
                    bounds.X += data.ComplexIcon.Width + 4;
                    bounds.Width -= data.ComplexIcon.Width + 4;
                }
                if (data.DecoratingIcons != null)
                {
                    foreach (var iconToDraw in data.DecoratingIcons)
                    {
                        bounds.X += iconToDraw.Width + 4;
                        bounds.Width -= iconToDraw.Width + 4;
                    }
                }
            }
            else
            {
                bounds.X += 5;
                bounds.Width -= 5;
            }
            return bounds;
        }

        /// <summary>
        /// Return the string representation of the cell.</summary>
        public string GetStringRepresentation(TreeTableViewNode node, int nColumnIndex)
        {
            if (node == null)
            {
                throw new System.ArgumentNullException("node");
            }

            RedundancyTreeTableNodeData data = node.CellValues[nColumnIndex] as RedundancyTreeTableNodeData;
            // Cells of other types give an empty string rather than null.
            if (data == null)
                return string.Empty;

            return data.Text;
        }

        #endregion


    }
}
