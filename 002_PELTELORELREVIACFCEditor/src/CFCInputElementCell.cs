/*
 * Cell for an input element: a plain box with one text and one output pin. It is built without
 * execution order, so it paints only the border, bookmark and message indications, with no
 * breakpoint or order badge. Keyboard navigation runs from the box to its text and from the text
 * on to output pin 0, and a double-click opens value preparation in the inline watch box.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.CFCEditor
{
    internal class CFCInputElementCell : CFCBasicElementCell, ICFCInputElementCell
    {
        public CFCInputElementCell(GfxEdAdapter adapter, long nItemId)
            : base(adapter, nItemId, false)
        {
        }

        internal override CFCTextCell GetNameTextCell()
        {
            // The name and the input-assistant target are both the element's first text, because a
            // simple element has no per-pin texts.
            return GetTextCellOfSimpleElement();
        }

        protected override CFCTextCell GetInputAssistantTargetCell()
        {
            return GetInputAssistantTargetCell(false);
        }

        protected override void OnPaintCellLayer(PaintEventArgs e)
        {
            base.OnPaintCellLayer(e);

            DrawBorder(e.Graphics, AbsoluteBounds);

            DrawBookmarkIfSet(e.Graphics, false);

            DrawMessageIndications(e.Graphics);
        }

        public override GfxCell GetNeighborCell(GfxDirection direction, bool bAlternative)
        {
            switch (direction)
            {
                case GfxDirection.Right:
                    return GetTextCellOfSimpleElement();
                default:
                    return null;
            }
        }

        /// <summary>
        /// Moving right from the text leads to the cell of the first output pin; any other
        /// direction leads back to this box. The element must have at least one output.
        /// </summary>
        public override GfxCell GetNeighborCellOfTextCell(CFCTextCell textCell, GfxDirection direction)
        {
            if (direction == GfxDirection.Right)
            {
                ICFCElement element = Adapter.Host.ImplementationObject.Find(ItemId) as ICFCElement;
                return Adapter.GetCellForItem(element.Outputs[0].Id);
            }

            return this;
        }

        public override CFCTextCell GetTextCellForPinCell(CFCPinCell pinCell)
        {
            return GetTextCellOfSimpleElement();
        }

        /// <summary>
        /// Acts only while inline monitoring is running and the editor is not read-only; it passes
        /// the request to the watch box for this item, if one exists.
        /// </summary>
        public void PrepareValue()
        {
            if (Adapter.InlineMonitoring != null && !Adapter.ReadOnly)
            {
                ICFCItem item = Adapter.Host.ImplementationObject.Find(ItemId);
                Debug.Assert(item != null);
                WatchBox wb = Adapter.InlineMonitoring.GetWatchBox(item);
                if (wb != null)
                    wb.PrepareValue();
            }
        }

        protected override void OnDoubleClick(EventArgs e)
        {
            base.OnDoubleClick(e);
            PrepareValue();
        }

        Rectangle IGfxCell.Bounds
        {
            get { return this.Bounds; }
        }

        string IGfxCell.Text
        {
            get { return this.Text; }
        }

        bool IGfxCell.Enabled
        {
            get { return this.Enabled; }
        }

        bool IGfxCell.Visible
        {
            get { return this.Visible; }
        }

        void IGfxCell.Focus()
        {
            this.Focus();
        }
    }
}
