/*
 * Draws a label element as a bordered cell with a bold colon centred in its rightmost grid column.
 * Navigation only moves between the element and its single text cell, and there is no input
 * assistant target.
 */
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.CFCEditor
{
	internal class CFCLabelElementCell : CFCBasicElementCell, ICFCLabelElementCell
	{
		/// <summary>
		/// Shared by all instances and built once in the static constructor. It centres text on
		/// both axes, which puts the colon in the middle of the right column.
		/// </summary>
		static readonly StringFormat s_stringFormat;
		static CFCLabelElementCell()
		{
			s_stringFormat = new StringFormat(StringFormat.GenericDefault);
			s_stringFormat.Alignment = StringAlignment.Center;
			s_stringFormat.LineAlignment = StringAlignment.Center;
		}

		public CFCLabelElementCell(GfxEdAdapter adapter, long nItemId)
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
			// The rightmost GridSize column of the cell holds the colon. Unlike the jump and
			// return cells, the border here encloses the whole cell.
			Rectangle rRightArrowPart = new Rectangle(rAbsBounds.Right - Adapter.GridSize, rAbsBounds.Top, Adapter.GridSize, rAbsBounds.Height);

			DrawBorder(e.Graphics, rAbsBounds);

			// The bold font and the brush are created for each paint and disposed right after
			// drawing.
			using (Font f = new Font(this.Font, FontStyle.Bold))
			{
				using (Brush b = new SolidBrush(DarkBackColor))
				{
					e.Graphics.DrawString(":", f, b, rRightArrowPart, s_stringFormat);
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
		/// There is nothing to the left of the label text, so Left yields null. Any other direction
		/// returns the element itself.
		/// </summary>
		public override GfxCell GetNeighborCellOfTextCell(CFCTextCell textCell, GfxDirection direction)
		{
			if (direction == GfxDirection.Left)
			{
				return null;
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
