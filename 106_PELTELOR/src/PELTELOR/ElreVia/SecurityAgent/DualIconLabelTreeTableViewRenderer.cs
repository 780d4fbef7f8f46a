/*
 * Draws tree-table cells whose value is a DualIconLabelTreeTableViewCellData. Up to two small
 * icons go at the left of the cell's content area, followed by a single-line label. DrawCell
 * places the icons and moves the label bounds past the reserved icon slots. It then clears that
 * area and draws the text, using TextRenderer when the fore brush is solid and Graphics.DrawString
 * otherwise. GetPreferredWidth adds icon space to the base width, and ConvertToString unwraps the
 * label so base-class text handling sees only the label.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Controls;

namespace PELTELOR.ElreVia.SecurityAgent
{
    /// <summary>
    /// Class representing cell renderer ,,dual icon label".
    /// It shows two icons at the beginning.
    /// The text rendering functionality comes from the derived LabelTreeTableViewRenderer class.
    /// </summary>
    public class DualIconLabelTreeTableViewRenderer : LabelTreeTableViewRenderer
    {
        #region Static
        /// <summary>
        /// Shared instance with path ellipses off, handed out through NormalString so callers can
        /// reuse one renderer instead of creating their own.
        /// </summary>
        private static ITreeTableViewRenderer s_normalString = new DualIconLabelTreeTableViewRenderer(false);
        /// <summary>
        /// Predefined renderer for single line string.
        /// </summary>
        public static ITreeTableViewRenderer NormalString
        {
            get { return s_normalString; }
        }

        /// <summary>The maximum string length (for performance and memory issues).</summary>
        private static readonly int MAX_STRING_LENGTH = 4096;
        #endregion

        #region ctor
        /// <summary>
        /// Initializes a new instance of the DualIconLabelTreeTableViewRenderer class.
        /// </summary>
        /// <param name="bPathEllipses">Tells, if a path oriented ellipses should be used if the string is too long</param>
        public DualIconLabelTreeTableViewRenderer(bool bPathEllipses)
            : base(bPathEllipses)
        {
        }
        #endregion

        #region Overrides
        public override void DrawCell(TreeTableViewNode node, int nModelColumnIndex, Graphics g)
        {
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }
            if (g == null)
            {
                throw new ArgumentNullException("g");
            }
            TreeTableView view = node.View;
            if (view == null)
            {
                throw new ArgumentException("The node is not associated with a view.");
            }

            // The as-cast yields null for any other value type; in that case DrawCell draws
            // nothing at all, not even the background.
            DualIconLabelTreeTableViewCellData cellValue = node.CellValues[nModelColumnIndex] as DualIconLabelTreeTableViewCellData;
            Rectangle rLabelBounds = node.GetBounds(nModelColumnIndex, CellBoundsPortion.Content);
            if (cellValue != null)
            {
                // Counts the icon slots reserved before the label, each SmallIconSize.Width + 4
                // wide. It is 1 by default, even when no icon is drawn, and becomes 2 only when
                // FirstImage is present and fits.
                int firstImage = 1;
                if (cellValue.FirstImage == null)
                {
                    // Without FirstImage, Image goes in the first slot only if the content is
                    // wider than one slot; with 16-pixel icons the width must exceed 20.
                    if (cellValue.Image != null && rLabelBounds.Width > SystemInformation.SmallIconSize.Width + 4)
                    {
                        // Centers the icon vertically: a 22-pixel-high cell with a 16-pixel icon
                        // puts it at Top + 3.
                        g.DrawImageUnscaled(cellValue.Image, rLabelBounds.Left + 2, rLabelBounds.Top + (rLabelBounds.Height - SystemInformation.SmallIconSize.Height) / 2, SystemInformation.SmallIconSize.Width, SystemInformation.SmallIconSize.Height);
                    }
                }
                else if (cellValue.FirstImage != null)
                {
                    // If the cell is too narrow for one slot, firstImage stays 1 and neither icon
                    // is drawn.
                    if (rLabelBounds.Width > SystemInformation.SmallIconSize.Width + 4)
                    {
                        firstImage = 2;
                        g.DrawImageUnscaled(cellValue.FirstImage, rLabelBounds.Left + 2, rLabelBounds.Top + (rLabelBounds.Height - SystemInformation.SmallIconSize.Height) / 2, SystemInformation.SmallIconSize.Width, SystemInformation.SmallIconSize.Height);

                        if (cellValue.Image != null)
                        {
                            // The second icon needs more than two slots of width (2 * (16 + 4) =
                            // 40 for 16-pixel icons). It is drawn at Left + 22, one icon width
                            // plus 6 pixels from the left.
                            if (rLabelBounds.Width > firstImage * (SystemInformation.SmallIconSize.Width + 4))
                            {
                                g.DrawImageUnscaled(cellValue.Image, rLabelBounds.Left + SystemInformation.SmallIconSize.Width + 6, rLabelBounds.Top + (rLabelBounds.Height - SystemInformation.SmallIconSize.Height) / 2, SystemInformation.SmallIconSize.Width, SystemInformation.SmallIconSize.Height);
                            }
                        }
                    }
                }

                string sLabel = cellValue.Label as string;

                // The label starts after the reserved slots plus 2 pixels: a shift of 22 for one
                // slot, or 42 for two, with 16-pixel icons. The resulting width can drop to zero
                // or below, which skips the label below.
                rLabelBounds.X = rLabelBounds.X + (firstImage * (SystemInformation.SmallIconSize.Width + 4) + 2);
                rLabelBounds.Width = rLabelBounds.Width - (firstImage * (SystemInformation.SmallIconSize.Width + 4) + 2);

                if (sLabel != null && rLabelBounds.Width > 0)
                {
                    // Line breaks become two spaces so the text stays on one line. "\r\n" is
                    // replaced first so a pair turns into two spaces, not four.
                    sLabel = sLabel.Replace("\r\n", "  ");
                    sLabel = sLabel.Replace("\r", "  ");
                    sLabel = sLabel.Replace("\n", "  ");
                    StringFormat format = GetStringFormat(view, nModelColumnIndex);
                    // first clear the background to get rid of repaint artefacts
                    using (Brush brush = GetBackColorBrush(node, nModelColumnIndex))
                    {
                        // Only the label area is filled, so the icons drawn above are left intact.
                        g.FillRectangle(brush, rLabelBounds);
                    }
                    using (Brush brushFont = GetForeColorBrush(node, nModelColumnIndex))
                    {
                        using (Font font = new Font(view.Font, GetFontStyle(node, nModelColumnIndex)))
                        {
                            if (sLabel.Length > MAX_STRING_LENGTH)
                            {
                                sLabel = sLabel.Substring(0, MAX_STRING_LENGTH);
                            }
                            // TextRenderer needs a plain Color, which only a SolidBrush provides.
                            // Any other brush is drawn with DrawString using the StringFormat
                            // instead.
                            if (brushFont is SolidBrush)
                            {
                                TextFormatFlags textFormatFlags = TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter;
                                // Path ellipsis is added only when the StringFormat from
                                // GetStringFormat asks for EllipsisPath trimming.
                                if ((format.Trimming & StringTrimming.EllipsisPath) == StringTrimming.EllipsisPath)
                                {
                                    textFormatFlags |= TextFormatFlags.PathEllipsis;
                                }
                                switch (format.Alignment)
                                {
                                    case StringAlignment.Near:
                                        // TextFormatFlags.Default is zero, so left alignment adds
                                        // no flag.
                                        textFormatFlags |= TextFormatFlags.Default;
                                        break;
                                    case StringAlignment.Center:
                                        textFormatFlags |= TextFormatFlags.HorizontalCenter;
                                        break;
                                    case StringAlignment.Far:
                                        textFormatFlags |= TextFormatFlags.Right;
                                        break;
                                }
                                // A transparent back color keeps the background filled above
                                // rather than painting over it.
                                TextRenderer.DrawText(g, sLabel, font, rLabelBounds, ((SolidBrush)brushFont).Color, Color.Transparent, textFormatFlags);
                            }
                            else
                            {
                                g.DrawString(sLabel, font, brushFont, rLabelBounds, format);
                            }
                        }
                    }
                }                
            }
        }

        /// <summary>
        /// Delegates unchanged to the base class, so the editable area does not account for the
        /// icons.
        /// </summary>
        public override Rectangle GetEditableArea(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            return base.GetEditableArea(node, nColumnIndex, g);
        }

        public override int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            DualIconLabelTreeTableViewCellData cellValue = node.CellValues[nColumnIndex] as DualIconLabelTreeTableViewCellData;
            if (cellValue != null && cellValue.FirstImage != null)
            {
                // With a first image the base width grows by 2 * Width + 4 (36 for 16-pixel
                // icons); otherwise by Width + 4 (20).
                return base.GetPreferredWidth(node, nColumnIndex, g) + (2 * SystemInformation.SmallIconSize.Width + 4);
            }
            return base.GetPreferredWidth(node, nColumnIndex, g) + SystemInformation.SmallIconSize.Width + 4;
        }

        /// <summary>
        /// Is overwritten to take the label of the cell data.
        /// </summary>
        /// <param name="value">The value to convert</param>
        /// <returns>The label as string, or an empty string</returns>
        protected override string ConvertToString(object value)
        {
            // Any value that is not this cell data type yields an empty string; otherwise the base
            // conversion runs on the Label alone.
            DualIconLabelTreeTableViewCellData cellValue = value as DualIconLabelTreeTableViewCellData;
            if (cellValue == null)
            {
                return String.Empty;
            }
            return base.ConvertToString(cellValue.Label);
        }
        #endregion
    }

    /// <summary>
    /// Cell data adding an optional first image in front of the inherited image and label. A null
    /// FirstImage makes DrawCell fall back to the single-icon layout.
    /// </summary>
    internal class DualIconLabelTreeTableViewCellData : IconLabelTreeTableViewCellData
    {
        #region Fields
        private Image _firstImage;
        #endregion

        /// <summary>
        /// Initializes a new instance of the DualIconLabelTreeTableViewCellData class.
        /// </summary>
        internal DualIconLabelTreeTableViewCellData(Image firstImage, Image image, object label) : base(image, label)
        {
            _firstImage = firstImage;
        }

        /// <summary>
        /// Gets the first image.
        /// </summary>
        internal Image FirstImage
        {
            // May be null; DrawCell and GetPreferredWidth both branch on that.
            get { return _firstImage; }
        }
    }
}
