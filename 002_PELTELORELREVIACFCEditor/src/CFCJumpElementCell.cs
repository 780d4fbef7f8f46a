/*
 * Draws a jump element as a right-pointing arrow in the leftmost grid column, followed by a
 * bordered text area, and limits keyboard navigation to moving between the element, its text cell
 * and its first input pin. Its name cell and pin text cell are both the simple element's single
 * text cell, and it offers no input assistant target.
 */
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.CFCEditor
{
	internal class CFCJumpElementCell : CFCBasicElementCell, ICFCJumpElementCell
	{
		public CFCJumpElementCell(GfxEdAdapter adapter, long nItemId)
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

			// The arrow takes the leftmost GridSize column and the border encloses the rest. For
			// example, with X=50, W=60 and GridSize 10, the arrow spans 50-60 and the border spans
			// 60-110.
			Rectangle rAbsBounds = this.AbsoluteBounds;
			Rectangle rLeftArrowPart = new Rectangle(rAbsBounds.Left, rAbsBounds.Top, Adapter.GridSize, rAbsBounds.Height);
			Rectangle rText = new Rectangle(rAbsBounds.Left + Adapter.GridSize, rAbsBounds.Top, rAbsBounds.Width - Adapter.GridSize, rAbsBounds.Height);

			DrawBorder(e.Graphics, rText);

			// The triangle runs from the top-left corner, to the middle of the right edge, to the
			// bottom-left corner, so it points right.
			Point[] points = new Point[] { new Point(rLeftArrowPart.Left, rLeftArrowPart.Top), new Point(rLeftArrowPart.Right, (rLeftArrowPart.Top + rLeftArrowPart.Bottom) / 2), new Point(rLeftArrowPart.Left, rLeftArrowPart.Bottom) };
			using (Brush b = new SolidBrush(this.BackColor))
			{
				using (Pen p = new Pen(DarkBackColor))
				{
					e.Graphics.FillPolygon(b, points);
					e.Graphics.DrawPolygon(p, points);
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
			if (direction == GfxDirection.Left)
			{
				return GetTextCellOfSimpleElement();
			}
			return null;
		}
		/// <summary>
		/// Left from the text moves to the first input pin, which assumes the element has at least
		/// one input. Every other direction returns the element itself.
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
			return GetTextCellOfSimpleElement();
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
