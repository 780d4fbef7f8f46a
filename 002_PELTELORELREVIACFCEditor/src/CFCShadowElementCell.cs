using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.CFCEditor
{
	#region Interfaces

	internal interface ICFCShadowElementCell : IGfxCell
	{
	}

	#endregion

	/// <summary>
	/// This class defines the cell that is used as a container for cells of guarded section at the left end of a chain of steps and the 
	/// cells of input variables of guarded sections. If the corresponding network element is used in an SFC graphic the shadow cell is
	/// drawn and shall indicate that it is re-used from the editor of the graphic that contains the element.
	/// </summary>
	internal class CFCShadowElementCell : GfxCell, ICFCShadowElementCell
	{
		#region // Constructor
		//********************************************************************

		/// <summary>
		/// The standard constructor for a CFCShadowElementCell.
		/// </summary>
		public CFCShadowElementCell()
		{
		}
		#endregion

		protected override void OnPaintBelowCellLayer(PaintEventArgs e)
		{
			// The shadow is painted below the cell layer, so child cells draw on top of it.
			base.OnPaintBelowCellLayer (e);

			Rectangle bounds = this.AbsoluteBounds;
			// draw shadow
			using (Brush brush = new SolidBrush(Color.FromArgb(247, 247, 247)))
			using (Pen pen = new Pen(Color.LightGray, 1))
			{
				e.Graphics.FillRectangle(brush, bounds);
				e.Graphics.DrawRectangle(pen, bounds);
			}
		}

		//********************************************************************
		public override Rectangle DisplayRectangle
		//********************************************************************
		{
			get
			{
				return new Rectangle(Point.Empty, this.Size);
			}
		}

		//********************************************************************
		public override bool UserCanSelect
	  //********************************************************************
		{
			get { return false; }
		}

		//********************************************************************
		public override bool UserCanResize
	  //********************************************************************
		{
			get { return false; }
		}

		//********************************************************************
		public override bool UserCanMove
	  //********************************************************************
		{
			get { return false; }
		}

		//********************************************************************
		public override Size PreferredSize
	  //********************************************************************
		{
			get
			{
				// Keeps its current size; the size comes from whoever sets it, not from measuring
				// content.
				return this.Size;
			}
		}

		#region IGfxCell Members

		IEnumerable<IGfxCell> IGfxCell.Cells
		{
			get
			{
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
			return cell is GfxCell ? Contains((GfxCell)cell, recursive) : false;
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

		#endregion
	}
}
