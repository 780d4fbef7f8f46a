/*
 * Draws tree-table cells that show an icon before their text. DrawCell first paints the cell
 * background, then asks the language model node wrapped by the view's model node for an icon and a
 * font style. When there is no icon, the base label renderer draws the whole cell. Otherwise the
 * icon is drawn vertically centred at the left edge, and the text is drawn to its right. One
 * shared instance is exposed through Renderer.
 */
using System;
using System.Drawing;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.CodeSpy.Nodes;

namespace PELTELOR.ElreVia.CodeSpy.Common
{
    sealed class IconTreeTableViewRenderer : LabelTreeTableViewRenderer
    {
        /// <summary>
        /// Created once when the type is first used, and every caller of Renderer gets this same
        /// object, so drawing must not rely on per-cell fields.
        /// </summary>
        private static ITreeTableViewRenderer s_renderer = new IconTreeTableViewRenderer();

        /// <summary>
        /// Initiates a new instance.
        /// </summary>
        public IconTreeTableViewRenderer()
            : base(false)
        {
        }
        /// <summary>
        /// Draws the specified node's cell at the given column.
        /// </summary>
        /// <param name="node">node containg the cell to draw</param>
        /// <param name="nColumnIndex">column in which the cell is contained</param>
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

            Rectangle bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.ToEnd);
            StringFormat stringFormat = GetStringFormat(ttv, nColumnIndex);
            string text = node.CellValues[nColumnIndex].ToString();

            Icon icon = null;
            using (Brush backBrush = GetBackColorBrush(node, nColumnIndex))
            {
                g.FillRectangle(backBrush, bounds);
            }
            ITreeTableNode modelNode = ttv.GetModelNode(node);
            ILanguageModelNode languageModelNode = (modelNode as ILanguageModelNodeContainingNode).LanguageModelNode;
            FontStyle style = GetFontStyle(node, nColumnIndex);

            // When the wrapped language model node is null, no icon is looked up and the font
            // style from GetFontStyle stays in place, so the base renderer draws the cell.
            if (languageModelNode != null)
            {
                icon = languageModelNode.GetIcon();
                // The language model node's own font style replaces the one chosen by GetFontStyle
                // for this view node.
                style = languageModelNode.GetFontStyle();
            }
            if (icon == null)
            {
                base.DrawCell(node, nColumnIndex, g);
                return;
            }
            Size iconSize = icon.Size;
            int yMove = 0;
            // The icon is centred only when it is shorter than the cell. For a 20-pixel cell and a
            // 16-pixel icon, yMove is (20 - 16) / 2 = 2. A taller icon is drawn from the top edge.
            if (iconSize.Height < bounds.Height)
            {
                yMove = (bounds.Height - iconSize.Height) / 2;
            }
            g.DrawIcon(icon, bounds.Left, bounds.Top + yMove);

            // The text starts 4 pixels past the icon, so a 16-pixel-wide icon moves it 20 pixels
            // right. That area is filled again before the text is drawn over it.
            bounds.X += icon.Size.Width + 4;
            bounds.Width -= iconSize.Width;
            using (Brush backBrush = GetBackColorBrush(node, nColumnIndex))
            {
                g.FillRectangle(backBrush, bounds);
            }
            using (Brush brush = GetForeColorBrush(node, nColumnIndex))
            {
                using (Font font = new Font(ttv.Font, style))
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
