/*
 * Draws a return element as a bordered text area between two outward-pointing arrows, each one
 * grid column wide. Navigation is limited: the element has no neighbour of its own, no pin maps to
 * a text cell, and only the text cell links onward, Left to the first input pin and every other
 * direction back to the element.
 */
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.CFCEditor
{
	internal class CFCReturnElementCell : CFCBasicElementCell, ICFCReturnElementCell
	{
		public CFCReturnElementCell(GfxEdAdapter adapter, long nItemId)
			: base(adapter, nItemId, true)
		{
		}

		internal override CFCTextCell GetNameTextCell()
		{
			return GetTextCellOfSimpleElement();
		}

		protected override CFCTextCell GetInputAssistantTargetCell()
		{
			return null;
		}

		protected override void OnPaintCellLayer(PaintEventArgs e)
		{
			base.OnPaintCellLayer(e);

			Rectangle rAbsBounds = this.AbsoluteBounds;
			Rectangle rLeftArrowPart = new Rectangle(rAbsBounds.Left, rAbsBounds.Top, Adapter.GridSize, rAbsBounds.Height);
			Rectangle rRightArrowPart = new Rectangle(rAbsBounds.Right - Adapter.GridSize, rAbsBounds.Top, Adapter.GridSize, rAbsBounds.Height);
			// The text area is the cell width minus one grid column per arrow. For example, with
			// X=50, W=80 and GridSize 10, the left arrow spans 50-60, the text area 60-120 and the
			// right arrow 120-130.
			Rectangle rText = new Rectangle(rAbsBounds.Left + Adapter.GridSize, rAbsBounds.Top, rAbsBounds.Width - 2 * Adapter.GridSize, rAbsBounds.Height);

			DrawBorder(e.Graphics, rText);

			// The left triangle's tip is at the middle of its left edge and the right triangle's
			// tip is at the middle of its right edge, so the two arrows point away from the text.
			Point[] pointsL = new Point[] { new Point(rLeftArrowPart.Right, rLeftArrowPart.Top), new Point(rLeftArrowPart.Left, (rLeftArrowPart.Top + rLeftArrowPart.Bottom) / 2), new Point(rLeftArrowPart.Right, rLeftArrowPart.Bottom) };
			Point[] pointsR = new Point[] { new Point(rRightArrowPart.Left, rRightArrowPart.Top), new Point(rRightArrowPart.Right, (rRightArrowPart.Top + rRightArrowPart.Bottom) / 2), new Point(rRightArrowPart.Left, rRightArrowPart.Bottom) };
			// Both arrows are filled first and then outlined, and the brush and pen are disposed
			// after use.
			using (Brush b = new SolidBrush(this.BackColor))
			{
				using (Pen p = new Pen(DarkBackColor))
				{
					e.Graphics.FillPolygon(b, pointsL);
					e.Graphics.FillPolygon(b, pointsR);
					e.Graphics.DrawPolygon(p, pointsL);
					e.Graphics.DrawPolygon(p, pointsR);
				}
			}

			DrawBookmarkIfSet(e.Graphics, false);
			DrawBreakpointIfSet(e.Graphics, false);
			DrawCurrentStatementIfSet(e.Graphics, false);
			DrawExecutionOrder(e.Graphics, false);
			DrawRightExecutionOrder(e.Graphics);
			DrawMessageIndications(e.Graphics);
		}

		public override GfxCell GetNeighborCell(GfxDirection direction, bool bAlternative)
		{
			return null;
		}
		/// <summary>
		/// Left from the text goes to Inputs[0], so the element must have at least one input.
		/// </summary>
		public override GfxCell GetNeighborCellOfTextCell(CFCTextCell textCell, GfxDirection direction)
		{
			if (direction == GfxDirection.Left)
			{
				ICFCElement iface = Adapter.Host.ImplementationObject.Find(this.ItemId) as ICFCElement;
				return Adapter.GetCellForItem(iface.Inputs[0].Id);
			}

			return this;
		}
		public override CFCTextCell GetTextCellForPinCell(CFCPinCell pinCell)
		{
			return null;
		}

		#region IGfxCell
		Rectangle IGfxCell.Bounds
		{
			get { return Bounds; }
		}

		string IGfxCell.Text
		{
			get { return Text; }
		}

		bool IGfxCell.Enabled
		{
			get { return Enabled; }
		}

		bool IGfxCell.Visible
		{
			get { return Visible; }
		}

		void IGfxCell.Focus()
		{
			Focus();
		}
		#endregion IGfxCell
	}
}
