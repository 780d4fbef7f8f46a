/*
 * Cell for a sink connection mark, drawn as a dashed outline with a point on the left and a notch
 * on the right, plus a short stub that leads to its pin. Keyboard navigation to the right goes
 * through the name text cell to the element's first output pin. Navigation to the left jumps to
 * the source connection mark whose name matches this mark's text, and first selects the page that
 * owns that mark. When the element is routed over two editors, a warning is shown instead of
 * jumping.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.CFCObject;

namespace PELTELOR.ElreVia.CFCEditor
{
	#region Interfaces

	internal interface ICFCSinkConnectionMarkCell : ICFCBasicElementCell
	{
	}

	#endregion

	internal class CFCSinkConnectionMarkCell : CFCBasicElementCell, ICFCSinkConnectionMarkCell
	{
		public CFCSinkConnectionMarkCell(GfxEdAdapter adapter, long itemId)
			: base(adapter, itemId, false)
		{
		}

		internal override CFCTextCell GetNameTextCell()
		{
			return this.GetTextCellOfSimpleElement();
		}

		protected override CFCTextCell GetInputAssistantTargetCell()
		{
			return null;
		}

		/// <summary>
		/// Returns null when there is no name text cell, whatever the direction; only Left and
		/// Right are handled.
		/// </summary>
		public override GfxCell GetNeighborCell(GfxDirection direction, bool bAlternative)
		{
			CFCTextCell name = this.GetTextCellOfSimpleElement();
			if (name == null)
				return null;

			if (direction == GfxDirection.Right)
				return GetNeighborCellOfTextCell(name, direction);
			else if (direction == GfxDirection.Left)
			{
				ICFCElement connectorWithName;
				try
				{
					// A failed lookup counts as null, so the search for the source mark below
					// still runs.
					connectorWithName = Common.GetElementFromObject(Adapter.Host, this.ItemId);
				}
				catch
				{
					connectorWithName = null;
				}

				ICFCElement8 connWithNameVersion8 = connectorWithName as ICFCElement8;
				if (connWithNameVersion8 != null && connWithNameVersion8.IsRoutedOver2Editors)
					APEnvironment.MessageService.Warning(Strings.RCMErrJumpToLeftNeighborNotImplemented, "Left neighbor");
				else
				{
					bool bResult;
					// The source mark is matched only by the name cell's text; if none is found
					// the method falls through to return null.
					ICFCElement2 sourceMark = Common.GetSourceConnectionMark(Adapter.Host.ImplementationObject, name.Text, null, out bResult) as ICFCElement2;
					if (sourceMark != null)
					{
						// The owning page is selected before the cell for the mark is requested.
						Adapter.Host.SelectedPageIds = new long[] { sourceMark.OwningPageId };
						return Adapter.GetCellForItem(((ICFCItem)sourceMark).Id);
					}
				}
				return null;
			}
			else
				return null;
		}

		/// <summary>
		/// Right requires that the element is found and has at least one output; any other
		/// direction returns this cell.
		/// </summary>
		public override GfxCell GetNeighborCellOfTextCell(CFCTextCell textCell, GfxDirection direction)
		{
			if (direction == GfxDirection.Right)
			{
				ICFCElement element = (Adapter.Host.ImplementationObject.Find(ItemId) as ICFCElement);
				return Adapter.GetCellForItem(element.Outputs[0].Id);
			}
			else
				return this;
		}

		public override CFCTextCell GetTextCellForPinCell(CFCPinCell pinCell)
		{
			return this.GetTextCellOfSimpleElement();
		}

		protected override void OnPaintCellLayer(PaintEventArgs e)
		{
			base.OnPaintCellLayer(e);

			using (Brush bruFill = new SolidBrush(this.Selected ? SelectedBackColor : base.BackColor))
			using (Pen penDark = new Pen(this.Selected ? SelectedDarkBackColor : base.DarkBackColor))
			{
				penDark.DashStyle = DashStyle.Dash;

				Rectangle r = base.AbsoluteBounds;
				// Example with r = (0,0,100,20) and GridSize 10: points
				// (0,10),(5,0),(100,0),(95,10),(100,20),(5,20),(0,10), which gives a pointed left
				// end and a notched right end.
				Point[] aptPoints = new Point[] 
					{ 
						new Point(r.Left, (r.Top+r.Bottom)/2),
						new Point(r.Left+this.Adapter.GridSize/2, r.Top), 
						new Point(r.Right, r.Top),
						new Point(r.Right-this.Adapter.GridSize / 2, (r.Top + r.Bottom) / 2),
						new Point(r.Right, r.Bottom),
						new Point(r.Left + this.Adapter.GridSize / 2, r.Bottom),
						new Point(r.Left, (r.Top + r.Bottom) / 2) 
					};

				e.Graphics.FillPolygon(bruFill, aptPoints);
				// Thicker outline for a group-enabled or selected cell.
				if (GroupEnabled || base.Selected)
					penDark.Width = 2;
				e.Graphics.DrawPolygon(penDark, aptPoints);
				// In the example this runs from (96,10) to (100,10), from the notch tip to the
				// right edge, using the shared pen for pins and connections.
				e.Graphics.DrawLine(Adapter.CstPaintColorItems.PenCommonDefaultPinsAndConnections, r.Right - this.Adapter.GridSize / 2 + 1, (r.Top + r.Bottom) / 2, r.Right, (r.Top + r.Bottom) / 2);
			}

			// Drawn after the shape so that the bookmark stays visible on top.
			this.DrawBookmarkIfSet(e.Graphics, false);

		}

		protected override void OnPaintAboveCellLayer(PaintEventArgs e)
		{
			base.OnPaintAboveCellLayer(e);
			DrawMessageIndications(e.Graphics);
		}

		#region IGfxCell Members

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

		#endregion
	}
}
