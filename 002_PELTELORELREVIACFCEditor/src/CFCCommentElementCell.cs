/*
 * Provides the editor cell for a comment element, which only supports a name text obtained through
 * the base class's simple-element text cell and no input-assistant target. Keyboard navigation
 * only links west from the element to that text cell and back, and painting adds border, bookmark
 * and message marks to the base layer without breakpoint or execution-order marks.
 */
using System.Windows.Forms;
using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Controls.Controls;
using System.Drawing;

namespace PELTELOR.ElreVia.CFCEditor
{
	internal class CFCCommentElementCell : CFCBasicElementCell, ICFCCommentElementCell
	{
		public CFCCommentElementCell(GfxEdAdapter adapter, long nItemId)
			: base(adapter, nItemId, false)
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
			DrawBorder(e.Graphics, AbsoluteBounds);

			DrawBookmarkIfSet(e.Graphics, false);
			DrawMessageIndications(e.Graphics);
		}

		public override GfxCell GetNeighborCell(GfxDirection direction, bool bAlternative)
		{
			switch (direction)
			{
				case GfxDirection.West:
					return GetTextCellOfSimpleElement();
			}

			// Every direction other than West ends here with null.
			return null;
		}

		public override GfxCell GetNeighborCellOfTextCell(CFCTextCell textCell, GfxDirection direction)
		{
			switch (direction)
			{
				case GfxDirection.West:
					return null;
				default:
					// From the text cell, West is a dead end and every other direction returns
					// focus to this element cell.
					return this;
			}
		}

		public override CFCTextCell GetTextCellForPinCell(CFCPinCell pinCell)
		{
			return GetTextCellOfSimpleElement();
		}

		#region ICFCCommentElementCell Members

		/// <summary>
		/// These explicit interface members only forward to the cell's own inherited properties and
		/// Focus.
		/// </summary>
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

		#endregion
	}
}
