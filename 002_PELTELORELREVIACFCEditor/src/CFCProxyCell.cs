using System;
using System.Drawing;
using System.Collections.Generic;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.CFCEditor
{
	#region Interfaces

	/// <summary>
	/// Stands in for a real cell as a drag target; Cell is the cell it stands for.
	/// </summary>
	internal interface ICFCProxyCell : IGfxCell
	{
		ICFCCell Cell { get; }
	}

	#endregion

	/// <summary>
	/// This cell is needed for mouse dragging.
	/// Each cell which wants its children to be draggable has to be derived from GfxCellWithMouseProxy.
	/// The Cells of cps are automatically derived from GfxCellWithMouseProxy.
	/// A GfxCellWithMouseProxy implements IMouseProxy, which wants a Cells property.
	/// We must not use the Cell.Cells property, rather the GfxCellWithMouseProxy.getProxies method, because
	/// it must return the CFCProxyCells rather than the children of the GfxCellWithMouseProxy.
	/// </summary>
	internal class CFCProxyCell : GfxCell, ICFCProxyCell
	{
		private CFCCell _cell;
		private bool _pinRearrangement;

		public CFCProxyCell(CFCCell cell, bool pinRearrangement = false)
		{
			// A proxy always wraps a cell, so Cell is never null.
			if (cell == null)
				throw new ArgumentNullException("cell");

			_cell = cell;
			_pinRearrangement = pinRearrangement;
		}

		public CFCCell Cell
		{
			get { return _cell; }
		}

		ICFCCell ICFCProxyCell.Cell
		{
			get { return _cell; }
		}

		public override Rectangle DisplayRectangle
		{
			get
			{
				return new Rectangle(Point.Empty, Size);
			}
		}

		public override Size PreferredSize
		{
			get
			{
				return base.Size;
			}
		}

		public override bool UserCanMove
		{
			get { return false; }
		}

		public override bool UserCanResize
		{
			get { return false; }
		}

		public override bool UserCanSelect
		{
			get { return false; }
		}

		IEnumerable<IGfxCell> IGfxCell.Cells
		{
			get
			{
				// Only children that also implement IGfxCell are returned; others are skipped.
				if (this.Cells != null)
					foreach (var cell in this.Cells)
						if (cell is IGfxCell)
							yield return (IGfxCell)cell;
			}
		}

		IGfxCell IGfxCell.Parent
		{
			get { return this.Parent as IGfxCell; }
		}

		IGfxCell IGfxCell.GetChildAt(Point point)
		{
			return this.GetChildAt(point) as IGfxCell;
		}

		bool IGfxCell.Contains(IGfxCell cell, bool recursive)
		{
			// Cells of other IGfxCell types are never reported as contained.
			return cell is GfxCell ? Contains((GfxCell)cell, recursive) : false;
		}

		/// <summary>
		/// Indicates whether the CFCProxyCell is a proxy for a basic element pin cell which is subject to pin rearrangement.
		/// </summary>
		public bool PinRearrangement
		{
			get { return _pinRearrangement; }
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
