/*
 * Cell for an output element: a box with one text and one input pin. It is built with execution
 * order, so its display area leaves room for the order badge. Painting draws border, bookmark,
 * breakpoint, current-statement arrow and both order badges, all without the vertical offset.
 * Navigation runs left from the box to its text and from the text on to input pin 0.
 */
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CFCEditor
{
    internal class CFCOutputElementCell : CFCBasicElementCell, ICFCOutputElementCell
    {
        public CFCOutputElementCell(GfxEdAdapter adapter, long nItemId)
            : base(adapter, nItemId, true)
        {
        }

        internal override CFCTextCell GetNameTextCell()
        {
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
            DrawBreakpointIfSet(e.Graphics, false);
            DrawCurrentStatementIfSet(e.Graphics, false);

            // The legacy or feedback badge sits at the top-right corner, and the data-flow overlay
            // badge sits just to the right of the box.
            DrawExecutionOrder(e.Graphics, false);
            DrawRightExecutionOrder(e.Graphics);
            DrawMessageIndications(e.Graphics);
        }

        public override GfxCell GetNeighborCell(GfxDirection direction, bool bAlternative)
        {
            switch (direction)
            {
                case GfxDirection.Left:
                    return GetTextCellOfSimpleElement();
                default:
                    return null;
            }
        }

        /// <summary>
        /// Moving left from the text leads to the cell of the first input pin; any other direction
        /// returns this box. The element must have at least one input.
        /// </summary>
        public override GfxCell  GetNeighborCellOfTextCell(CFCTextCell textCell, GfxDirection direction)
        {
            if (direction == GfxDirection.Left)
            {
                ICFCElement element = Adapter.Host.ImplementationObject.Find(ItemId) as ICFCElement;
                return Adapter.GetCellForItem(element.Inputs[0].Id);
            }

            return this;
        }

        public override CFCTextCell GetTextCellForPinCell(CFCPinCell pinCell)
        {
            return GetTextCellOfSimpleElement();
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
