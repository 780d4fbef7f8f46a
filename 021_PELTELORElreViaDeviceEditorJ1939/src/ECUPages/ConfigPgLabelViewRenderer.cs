/*
 * Renders the text cells of the parameter-group table. Group rows are drawn in bold. Group and
 * signal rows get a unit and, where the node asks for it, a hexadecimal suffix on their value.
 * GetStringRepresentation builds that text, and both width measuring and drawing use it, so
 * columns are sized for exactly what is drawn. DrawCell first works out whether the cell is
 * read-only, then Draw fills the background and paints one line of text. A solid foreground brush
 * is drawn with TextRenderer; any other brush is drawn with Graphics.DrawString.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.DeviceEditorJ1939.ECUPages
{
    internal class ConfigPgLabelViewRenderer : LabelTreeTableViewRenderer
    {
        private const int MAX_STRING_LENGTH = 4096;
        private readonly bool _bPathEllipses;

        public ConfigPgLabelViewRenderer(bool bPathEllipses)
            : base(bPathEllipses)
        {
            _bPathEllipses = bPathEllipses;
        }

        protected override FontStyle GetFontStyle(TreeTableViewNode node, int nColumnIndex)
        {
            if (node.View.GetModelNode(node) is ConfigPgNode)
                return FontStyle.Bold;
            return base.GetFontStyle(node, nColumnIndex);
        }

        /// <summary>
        /// Shared instance without path ellipses, used for every text column of ConfigPgSelectModel
        /// except the name column.
        /// </summary>
        public static ITreeTableViewRenderer NormalString { get; } = new ConfigPgLabelViewRenderer(false);

        /// <summary>
        /// Measures with the decorated string, so a column's preferred width includes the unit and
        /// hex suffix.
        /// </summary>
        protected override string GetStringForPreferredWidth(TreeTableViewNode node, int nModelColumnIndex)
        {
            return GetStringRepresentation(node, nModelColumnIndex);
        }

        public override string GetStringRepresentation(TreeTableViewNode node, int nModelColumnIndex)
        {
            var ret = base.GetStringRepresentation(node, nModelColumnIndex);
            if (node.View.GetModelNode(node) is IConfigPgSignalNode item)
            {
                var unit = item.GetUnit(nModelColumnIndex);
                if (!string.IsNullOrEmpty(unit))
                {
                    ret += " " + unit;
                }

                // The suffix shows the raw cell value in hex after the unit text; a PGN cell
                // holding 65262 becomes "65262 (16#FEEE)".
                if (item.ShowAdditionalHexadecimalInfo(nModelColumnIndex))
                {
                    ret = $"{ret} (16#{node.CellValues[nModelColumnIndex]:X})";
                }
            }
            return ret;
        }

        public override void DrawCell(TreeTableViewNode node, int nModelColumnIndex, Graphics g)
        {
            if (node == null) throw new ArgumentNullException(nameof(node));
            if (g == null) throw new ArgumentNullException(nameof(g));
            var view = node.View;
            if (view == null) throw new ArgumentException("The node is not associated with a view.");
            var readOnly = false;
            // When read-only handling is on, the cell is read-only if the whole view is read-only
            // or the model node reports the column as not editable. For example, a signal row's
            // Type column (5) is drawn with the read-only brush.
            if (_bConsiderReadOnly)
            {
                readOnly = node.View.ReadOnly;
                if (!readOnly && node.View != null)
                {
                    var modelNode = node.View.GetModelNode(node);
                    if (modelNode != null)
                        readOnly |= !modelNode.IsEditable(nModelColumnIndex);
                }
            }
            Draw(node, nModelColumnIndex, g, readOnly, view);
        }

        private void Draw(TreeTableViewNode node, int nModelColumnIndex, Graphics g, bool readOnly, TreeTableView view)
        {
            var text = ConvertToString(GetStringRepresentation(node, nModelColumnIndex));
            // A null string draws nothing at all, not even the background.
            if (text == null)
                return;
            // Line breaks become two spaces so multi-line values stay on the single line that the
            // flags below request.
            var s = text.Replace("\r\n", "  ").Replace("\r", "  ").Replace("\n", "  ");
            var format = GetStringFormat(view, nModelColumnIndex);
            var rect = node.GetBounds(nModelColumnIndex, CellBoundsPortion.Content);
            // A 2-pixel left inset keeps the text off the cell border; the background fill uses
            // the same reduced rectangle.
            rect.X += 2;
            rect.Width -= 2;
            // The background is filled first because TextRenderer draws below with a transparent
            // background.
            using (Brush backColorBrush = GetBackColorBrush(node, nModelColumnIndex))
                g.FillRectangle(backColorBrush, rect);
            using (var foreColorBrush = readOnly ? GetReadOnlyForeColorBrush(node, nModelColumnIndex) : GetForeColorBrush(node, nModelColumnIndex))
            using (var font = new Font(view.Font, GetFontStyle(node, nModelColumnIndex)))
            {
                // Caps the drawn text at 4096 characters; ellipses handle whatever still does not
                // fit the cell.
                if (s.Length > MAX_STRING_LENGTH)
                    s = s.Substring(0, MAX_STRING_LENGTH);
                // TextRenderer takes a single colour, so only a SolidBrush can go that way. Other
                // brushes fall back to DrawString, which applies the StringFormat alignment
                // directly.
                if (foreColorBrush is SolidBrush)
                {
                    TextFormatFlags flags = TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter;
                    if (_bPathEllipses)
                        flags |= TextFormatFlags.PathEllipsis;
                    switch (format.Alignment)
                    {
                        case StringAlignment.Near:
                            // Default adds no bits, so near alignment stays left-aligned.
                            flags |= TextFormatFlags.Default;
                            break;
                        case StringAlignment.Center:
                            flags |= TextFormatFlags.HorizontalCenter;
                            break;
                        case StringAlignment.Far:
                            flags |= TextFormatFlags.Right;
                            break;
                    }
                    TextRenderer.DrawText(g, s, font, rect, ((SolidBrush)foreColorBrush).Color, Color.Transparent, flags);
                }
                else
                    g.DrawString(s, font, foreColorBrush, rect, format);
            }
        }
    }
}
