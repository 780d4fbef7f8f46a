/*
 * Draws cells whose model node is a VftNode, using the node's own background brush and the view's
 * font, with the content shifted 3 pixels right. Rows backed by any other model node are drawn by
 * the plain label renderer. One shared instance is exposed through Renderer.
 */
using System;
using System.Drawing;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.CodeSpy.DetailViews.Signature;

namespace PELTELOR.ElreVia.CodeSpy.Common
{
    sealed class VFTableTreeTableViewRenderer : LabelTreeTableViewRenderer
    {
        private static ITreeTableViewRenderer s_renderer = new VFTableTreeTableViewRenderer();

        /// <summary>
        /// Initiates a new instance.
        /// </summary>
        public VFTableTreeTableViewRenderer()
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

            Rectangle bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.ToEnd);
            // The 3-pixel shift applies to both the background fill and the text, so this path
            // leaves the cell's first 3 pixels unpainted.
            bounds.X += 3;

            ITreeTableNode i = ttv.GetModelNode(node);
            VftNode vftNode = i as VftNode;
            if (vftNode != null)
            {
                // This method takes ownership of the brush returned by the VftNode and disposes it
                // right after the fill.
                Brush eventBackBrush = vftNode.GetBackColorBrush();
                g.FillRectangle(eventBackBrush, bounds);
                eventBackBrush.Dispose();

                // Font style, fore color and string format still follow the base renderer's rules
                // for this view node. Only the background comes from the VftNode.
                FontStyle fs = GetFontStyle(node, nColumnIndex);
                string text = node.CellValues[nColumnIndex].ToString();
                StringFormat stringFormat = GetStringFormat(ttv, nColumnIndex);
                using (Brush brush = GetForeColorBrush(node, nColumnIndex))
                {
                    using (Font font = new Font(ttv.Font, fs))
                    {
                        g.DrawString(text, font, brush, bounds, stringFormat);
                    }
                }
            }
            else
            {
                base.DrawCell(node, nColumnIndex, g);
            }
        }

        internal static ITreeTableViewRenderer Renderer => s_renderer;
    }
}
