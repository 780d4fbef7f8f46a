/*
 * Draws a cell that cannot be moved, resized or selected: its text is centred in a white box with
 * a black border, painted in the layer above the cells. One static StringFormat is shared by every
 * instance and is used both for drawing and for measuring in PreferredSize, so the measured size
 * fits the painted text. The explicit IGfxCell members pass through to the GfxCell members, and
 * the child list is filtered to cells that implement IGfxCell.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.CFCObject;

namespace PELTELOR.ElreVia.CFCEditor
{
	#region Interfaces

	internal interface ICFCPrintConnectionMarkCell : IGfxCell
	{
	}

	#endregion

	internal class CFCPrintConnectionMarkCell : GfxCell, ICFCPrintConnectionMarkCell
	{
		/// <summary>
		/// Built once in the static constructor and shared by all instances, so it must not be
		/// changed per cell.
		/// </summary>
		private static readonly StringFormat s_stringFormat;

		static CFCPrintConnectionMarkCell()
		{
			s_stringFormat = new StringFormat(StringFormat.GenericDefault);
			s_stringFormat.Alignment = StringAlignment.Center;
			s_stringFormat.FormatFlags = StringFormatFlags.NoWrap | StringFormatFlags.NoClip;
			s_stringFormat.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.None;
			s_stringFormat.LineAlignment = StringAlignment.Center;
			// With no trimming and NoClip, text that is too long spills past the box instead of
			// ending in an ellipsis.
			s_stringFormat.Trimming = StringTrimming.None;
		}

		public CFCPrintConnectionMarkCell()
		{
		}

		protected override void OnPaintAboveCellLayer(PaintEventArgs e)
		{
			base.OnPaintCellLayer(e);

			// Fill first, then the outline, then the text; filling last would hide the border and
			// the text.
			e.Graphics.FillRectangle(Brushes.White, AbsoluteBounds);
			e.Graphics.DrawRectangle(new Pen(Brushes.Black), AbsoluteBounds);
			using (Brush brush = new SolidBrush(Color.Black))
				e.Graphics.DrawString(Text, Font, brush, (RectangleF)AbsoluteBounds, s_stringFormat);
		}

		public override Size PreferredSize
		{
			get
			{
				GfxEdControl control = this.Control;
				// A Graphics from the control is needed for measuring, so a cell that is not
				// attached to a control keeps its current Size.
				if (control != null)
				{
					using (Graphics g = control.CreateGraphics())
					{
						SizeF size = g.MeasureString(Text, Font, -1, s_stringFormat);
						return size.ToSize();
					}
				}
				else
					return Size;
			}
		}

		public override Size GetPreferredSize(Graphics measurementGraphics)
		{
			if (measurementGraphics == null)
				throw new ArgumentNullException("measurementGraphics");

			// Uses the caller's Graphics and the default layout rather than s_stringFormat, so the
			// result can differ from PreferredSize.
			SizeF size = measurementGraphics.MeasureString(this.Text, this.Font);
			return size.ToSize();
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

		public override Rectangle DisplayRectangle
		{
			get
			{
				return new Rectangle(Point.Empty, Size);
			}
		}

		#region IGfxCell Members

		IEnumerable<IGfxCell> IGfxCell.Cells
		{
			get
			{
				// Yields lazily, and a null Cells gives an empty sequence instead of an exception.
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
			// An argument that is not a GfxCell returns false without searching.
			return cell is GfxCell ? Contains((GfxCell)cell, recursive) : false;
		}

		#endregion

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
