/*
 * Draws tree-table cells as an icon plus a label. In-place editing is limited to the cell's text
 * portion, and rows whose model node is a ConfigPgNode are shown in bold.
 */
using System;
using System.Drawing;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorJ1939.ECUPages 
{
    public class PgSignalIconLabelRenderer : IconLabelTreeTableViewRenderer
    {
        public static readonly PgSignalIconLabelRenderer s_IconLabelRenderer = new PgSignalIconLabelRenderer();
    
        public PgSignalIconLabelRenderer()
            : base(false, false)
        {

        }

        public override Rectangle GetEditableArea(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            if (node == null)
                throw new ArgumentNullException("node");

            // Returning only the text portion of the cell keeps the editor off the rest of the
            // cell.
            return node.GetBounds(nColumnIndex, CellBoundsPortion.Text);
        }

        protected override FontStyle GetFontStyle(TreeTableViewNode node, int nColumnIndex)
        {
            // Only ConfigPgNode rows become bold; every other row keeps the base font style.
            if (node.View.GetModelNode(node) is ConfigPgNode)
            { return FontStyle.Bold; }

            return base.GetFontStyle(node, nColumnIndex);
        }
    }
}
