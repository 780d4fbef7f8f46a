/*
 * Base for CFC editor cells that binds a graphical cell to one item of the implementation object
 * through its adapter and item id. Subclasses supply neighbor navigation and the text cell that
 * receives input assistant results. The base looks up the item for its assistant categories, picks
 * theme colors with fallbacks, and draws a translucent hover overlay that mouse enter and leave
 * repaint. The explicit IGfxCell members forward to GfxCell and drop children or parents that are
 * not IGfxCell.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.CFCObject;

namespace PELTELOR.ElreVia.CFCEditor
{
	abstract class CFCCell : GfxCell, ICFCCell, IGfxCell
	{
		private GfxEdAdapter _adapter;
		private long _nItemId;
		
		public abstract GfxCell GetNeighborCell(GfxDirection direction, bool bAlternative);
		protected abstract CFCTextCell GetInputAssistantTargetCell();

		public CFCCell(GfxEdAdapter adapter, long nItemId)
		{
			_adapter = adapter;
			_nItemId = nItemId;
		}

		public GfxEdAdapter Adapter { get { return _adapter; } }

		public long ItemId { get { return _nItemId; } }
		
		public IInputAssistantCategory[] InputAssistantCategories
		{
			get
			{
				// Looks the item up by id on every read, and returns null when the item is no
				// longer found.
				ICFCItem item = Adapter.Host.ImplementationObject.Find(ItemId);
				if (item == null)
				{
					return null;
				}
				return item.InputAssistantCategories;
			}
		}
		
		/// <summary>
		/// One brush shared by all cells: gray at alpha 96 of 255, so the cell stays visible under
		/// the overlay.
		/// </summary>
		private static readonly Brush HOVER_BRUSH = new SolidBrush(Color.FromArgb(96, Color.Gray));
		
		IGfxCell ICFCCell.GetNeighborCell(GfxDirection direction, bool alternative)
		{
			// Yields null when the neighbor is not an IGfxCell.
			return GetNeighborCell(direction, alternative) as IGfxCell;
		}
		
		public void InputAssistantCompleted(string stText)
		{
			// Does nothing when the subclass has no target text cell.
			CFCTextCell textCell = GetInputAssistantTargetCell();
			if (textCell != null)
			{
				textCell.DoEdit(stText);
			}
		}
		
		#region coloring		

        protected Color DarkBackColor
        {
            get
            {
                return (ThemeHelper.GetEditorTheme(Editor)?.StandardItemAlternativebackground) ?? ControlPaint.Dark(BackColor);
            }
        }

        protected Color SelectedBackColor
        {
            get
            {
                // The fallback rotates the channels, so a BackColor of (10, 20, 30) becomes (30,
                // 10, 20), fully opaque.
                return (ThemeHelper.GetEditorTheme(Editor)?.Selectedbackground) ?? Color.FromArgb(BackColor.B, BackColor.R, BackColor.G);
			}
        }

        protected Color SelectedDarkBackColor
        {
            get
            {
                return (ThemeHelper.GetEditorTheme(Editor)?.SelectedAlternativebackground) ?? ControlPaint.Dark(SelectedBackColor);
			}
        }
		#endregion

		protected override void OnMouseEnter(EventArgs e)
		{
			base.OnMouseEnter(e);
			Refresh();
		}
		
		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);
			Refresh();
		}
		
		protected override void OnPaintAboveCellLayer(PaintEventArgs e)
		{
			base.OnPaintAboveCellLayer(e);

			// Only the cell the control reports as hovered is shaded, and only when it can be
			// selected.
			if (UserCanSelect && this == Adapter.Control.HoveredCell)
			{
				e.Graphics.FillRectangle(HOVER_BRUSH, AbsoluteBounds);
			}
		}
		
		#region IGfxCell Members
		
		Rectangle IGfxCell.Bounds
		{
			get { return base.Bounds; }
		}
		
		IEnumerable<IGfxCell> IGfxCell.Cells
		{
			get
			{
				if (base.Cells != null)
				{
					// Lazy iterator: children not implementing IGfxCell are skipped, and a null
					// child list gives an empty sequence.
					foreach (GfxCell cell in base.Cells)
					{
						if (cell is IGfxCell)
						{
							yield return (IGfxCell)cell;
						}
					}
				}
			}
		}
		
		string IGfxCell.Text
		{
			get { return base.Text; }
		}
		
		bool IGfxCell.Enabled
		{
			get { return base.Enabled; }
		}
		
		bool IGfxCell.Visible
		{
			get { return base.Visible; }
		}
		
		IGfxCell IGfxCell.Parent
		{
			get { return base.Parent as IGfxCell; }
		}
		
		void IGfxCell.Focus()
		{
			base.Focus();
		}
		
		IGfxCell IGfxCell.GetChildAt(Point point)
		{
			return base.GetChildAt(point) as IGfxCell;
		}
		
		bool IGfxCell.Contains(IGfxCell cell, bool recursive)
		{
			// Other IGfxCell implementations yield false without consulting the base.
			return (cell is GfxCell) && base.Contains((GfxCell)cell, recursive);
		}

		#endregion

		protected CFCEditor Editor
		{
			get
			{
				// Null when the adapter's control is not hosted directly in a CFCEditor; the theme
				// color lookups above receive this value.
				return ((Control)Adapter.Control).Parent as CFCEditor;
			}
		}

	}
}
