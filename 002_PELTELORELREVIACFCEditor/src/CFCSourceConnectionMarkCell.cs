/*
 * Cell for a source connection mark, drawn as a dashed outline with a notch on the left and a
 * point on the right, plus a stub at the left edge that leads to its pin. Keyboard navigation to
 * the left goes through the name text cell to the element's first input pin. Navigation to the
 * right jumps to a sink connection mark with the same name text, and first selects the page that
 * owns it if the mark is an ICFCElement2. An element routed over two editors shows a warning on
 * that jump, and it also gets execution order numbers painted on both sides.
 */
using System.Drawing;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.CFCObject;

namespace PELTELOR.ElreVia.CFCEditor
{
	#region Interfaces

	internal interface ICFCSourceConnectionMarkCell : ICFCBasicElementCell
	{
	}

	#endregion

	internal class CFCSourceConnectionMarkCell : CFCBasicElementCell, ICFCSourceConnectionMarkCell
	{
		public CFCSourceConnectionMarkCell(GfxEdAdapter adapter, long itemId)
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
		/// Returns null when there is no name text cell; only Left and Right lead anywhere.
		/// </summary>
		public override GfxCell GetNeighborCell(GfxDirection direction, bool bAlternative)
		{
			CFCTextCell name = this.GetTextCellOfSimpleElement();
			if (name == null)
				return null;

			if (direction == GfxDirection.Left)
				return GetNeighborCellOfTextCell(name, direction);
			else if (direction == GfxDirection.Right)
			{
				ICFCElement connectorWithName;
				try
				{
					// Exceptions from the lookup are treated as no element, so the search for a
					// sink mark still runs.
					connectorWithName = Common.GetElementFromObject(Adapter.Host, this.ItemId);
				}
				catch
				{
					connectorWithName = null;
				}

				ICFCElement8 connWithNameVersion8 = connectorWithName as ICFCElement8;
				if (connWithNameVersion8 != null && connWithNameVersion8.IsRoutedOver2Editors)
					APEnvironment.MessageService.Warning(Strings.RCMErrJumpToRightNeighborNotImplemented, "Right neighbor");
				else
				{
					// Only the first sink mark returned is used, because the loop returns on its
					// first pass; no marks means null.
					foreach (ICFCItem item in Common.GetSinkConnectionMarks(Adapter.Host.ImplementationObject, name.Text))
					{
						if (item is ICFCElement2)
							Adapter.Host.SelectedPageIds = new long[] { (item as ICFCElement2).OwningPageId };
						return Adapter.GetCellForItem(item.Id);
					}
				}
				return null;
			}
			else
				return null;
		}

		public override GfxCell GetNeighborCellOfTextCell(CFCTextCell textCell, GfxDirection direction)
		{
			if (direction == GfxDirection.Left)
			{
				ICFCElement element = (Adapter.Host.ImplementationObject.Find(ItemId) as ICFCElement);
				// Requires a found element with at least one input; any direction other than Left
				// returns this cell.
				return Adapter.GetCellForItem(element.Inputs[0].Id);
			}
			else
				return this;
		}

		public override CFCTextCell GetTextCellForPinCell(CFCPinCell pinCell)
		{
			return this.GetTextCellOfSimpleElement();
		}

		protected override void OnPaintCellLayer(System.Windows.Forms.PaintEventArgs e)
		{
			base.OnPaintCellLayer(e);

			using (Brush bruFill = new SolidBrush(this.Selected ? SelectedBackColor : base.BackColor))
			using (Pen penDark = new Pen(this.Selected ? SelectedDarkBackColor : base.DarkBackColor))
			{
				penDark.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
				
				System.Drawing.Rectangle r = base.AbsoluteBounds;
				// Example with r = (0,0,100,20) and GridSize 10: points
				// (5,10),(0,0),(95,0),(100,10),(95,20),(0,20),(5,10), which gives a notched left
				// end and a pointed right end, mirroring the sink mark.
				System.Drawing.Point[] aptPoints = new System.Drawing.Point[] 
					{ 
						new System.Drawing.Point(r.Left+this.Adapter.GridSize/2, (r.Top+r.Bottom)/2),
						new System.Drawing.Point(r.Left, r.Top), 
						new System.Drawing.Point(r.Right-this.Adapter.GridSize / 2, r.Top),
						new System.Drawing.Point(r.Right, (r.Top + r.Bottom) / 2),
						new System.Drawing.Point(r.Right-this.Adapter.GridSize / 2, r.Bottom),
						new System.Drawing.Point(r.Left, r.Bottom),
						new System.Drawing.Point(r.Left + this.Adapter.GridSize / 2, (r.Top + r.Bottom) / 2) 
					};

				e.Graphics.FillPolygon(bruFill, aptPoints);
				// Doubles the outline width for a group-enabled or selected cell.
				if (GroupEnabled || base.Selected)
					penDark.Width = 2;
				e.Graphics.DrawPolygon(penDark, aptPoints);
				// In the example this runs from (0,10) to (4,10), joining the left edge to the
				// notch tip.
				e.Graphics.DrawLine(Adapter.CstPaintColorItems.PenCommonDefaultPinsAndConnections, r.Left, (r.Top + r.Bottom) / 2, r.Left + this.Adapter.GridSize / 2-1, (r.Top + r.Bottom) / 2);
			}

			this.DrawBookmarkIfSet(e.Graphics, false);

			// Jump 1->2 Editors
			if ((Adapter.Host.ImplementationObject.Find(ItemId) as ICFCElement8)?.IsRoutedOver2Editors ?? false)
			{
				// Drawn only when the found element is an ICFCElement8 routed over two editors; an
				// element that is missing or of another type counts as false through the ??
				// operator.
				DrawExecutionOrder(e.Graphics, false);
				DrawRightExecutionOrder(e.Graphics);
			}
		}

		protected override void OnPaintAboveCellLayer(System.Windows.Forms.PaintEventArgs e)
		{
			base.OnPaintAboveCellLayer (e);
			// Message indications come after the base layer, so they appear above it.
			DrawMessageIndications(e.Graphics);
		}

		#region IGfxCell Members

		System.Drawing.Rectangle IGfxCell.Bounds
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
