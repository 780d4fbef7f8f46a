// Stands in for the host framework's GfxEdControl: the graphics editor control that holds cells on a zoomable
// canvas, selects and focuses them and paints them. No scrolling: canvas and control coordinates differ by the zoom only.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.Controls
{
	public class GfxEdControl : UserControl
	{
		private readonly GfxCellCollection _cells;

		private float _zoomFactor = 1f;

		private GfxCell _focusedCell;

		private int _updateCount;

		private Point? _rubberbandStart;

		private Point _rubberbandEnd;

		public GfxEdControl()
		{
			_cells = new GfxCellCollection(this);
			AutoUpdateCanvasSize = true;
		}

		public event EventHandler ZoomFactorChanged;

		public event EventHandler FocusChanged;

		public event EventHandler SelectionChanged;

		public event PaintEventHandler PaintOverlay;

		public event PaintEventHandler AdditionalPaint;

		public event PaintEventHandler AdditionalPaintBelow;

		public event EventHandler<GfxCellEventArgs> CellAdded;

		public event EventHandler<GfxCellEventArgs> CellChanged;

		public event EventHandler<GfxCellEventArgs> CellRemoved;

		public GfxCellCollection Cells
		{
			get { return _cells; }
		}

		/// <summary>
		/// The selected cells, at any depth, in tree order.
		/// </summary>
		public GfxCellCollection SelectedCells
		{
			get
			{
				GfxCellCollection selected = new GfxCellCollection();
				foreach (GfxCell cell in AllCells(_cells))
				{
					if (cell.Selected)
						selected.Add(cell);
				}
				return selected;
			}
		}

		public GfxCell FocusedCell
		{
			get { return _focusedCell; }
			set
			{
				if (_focusedCell == value)
					return;
				_focusedCell = value;
				FocusChanged?.Invoke(this, EventArgs.Empty);
			}
		}

		public GfxCell HoveredCell { get; set; }

		public DanglingCellsArea DanglingCellsArea { get; set; }

		public float ZoomFactor
		{
			get { return _zoomFactor; }
			set
			{
				if (_zoomFactor == value)
					return;
				_zoomFactor = value;
				ZoomFactorChanged?.Invoke(this, EventArgs.Empty);
				Invalidate();
			}
		}

		public Size CanvasSize { get; set; }

		public Size MinimumCanvasSize { get; set; }

		public bool AutoUpdateCanvasSize { get; set; }

		public bool ZoomButtonVisible { get; set; }

		public MouseTool MouseTool { get; set; }

		public Point CenterPoint { get; set; }

		public Pen CustomRubberBandPen { get; set; }

		public Brush CustomBackGroundBrush { get; set; }

		public NeighborCellHandler NeighborCellHandler { get; set; }

		public CellSelectionHandler CellSelectionHandler { get; set; }

		public Point PointToCanvas(Point point)
		{
			return new Point((int)(point.X / _zoomFactor), (int)(point.Y / _zoomFactor));
		}

		public Point PointToControl(Point point)
		{
			return new Point((int)(point.X * _zoomFactor), (int)(point.Y * _zoomFactor));
		}

		public Rectangle RectangleToCanvas(Rectangle rect)
		{
			return new Rectangle(PointToCanvas(rect.Location), new Size((int)(rect.Width / _zoomFactor), (int)(rect.Height / _zoomFactor)));
		}

		public Rectangle RectangleToControl(Rectangle rect)
		{
			return new Rectangle(PointToControl(rect.Location), new Size((int)(rect.Width * _zoomFactor), (int)(rect.Height * _zoomFactor)));
		}

		/// <summary>
		/// The innermost visible cell under a canvas point.
		/// </summary>
		public GfxCell GetCellAt(Point pointCanvas)
		{
			GfxCell found = null;
			for (int i = _cells.Count - 1; i >= 0 && found == null; i--)
			{
				if (_cells[i].Visible && _cells[i].Bounds.Contains(pointCanvas))
					found = _cells[i];
			}
			while (found != null)
			{
				Point inner = new Point(pointCanvas.X - found.AbsoluteLocation.X, pointCanvas.Y - found.AbsoluteLocation.Y);
				GfxCell child = found.GetChildAt(inner);
				if (child == null)
					break;
				found = child;
			}
			return found;
		}

		public GfxCell GetSelectableLeftNeighborCell(GfxCell cell)
		{
			return GetNeighborCell(cell, GfxDirection.Left);
		}

		public GfxCell GetSelectableRightNeighborCell(GfxCell cell)
		{
			return GetNeighborCell(cell, GfxDirection.Right);
		}

		public GfxCell GetSelectableTopNeighborCell(GfxCell cell)
		{
			return GetNeighborCell(cell, GfxDirection.Up);
		}

		public GfxCell GetSelectableBottomNeighborCell(GfxCell cell)
		{
			return GetNeighborCell(cell, GfxDirection.Down);
		}

		public bool SetDanglingCells(GfxCell[] cells, Point pointCanvas)
		{
			if (cells == null || cells.Length == 0)
			{
				DanglingCellsArea = null;
				return true;
			}
			Rectangle area = cells[0].Bounds;
			foreach (GfxCell cell in cells)
				area = Rectangle.Union(area, cell.Bounds);
			area.Offset(pointCanvas);
			DanglingCellsArea = new DanglingCellsArea(area);
			return true;
		}

		public void EnsureVisible(GfxCell cell)
		{
		}

		public void EnsureVisible(GfxCell[] cells)
		{
		}

		public void EnsureVisible(Rectangle rectCanvas)
		{
		}

		public bool ZoomControlsContain(Point point)
		{
			return false;
		}

		public void DeselectAll()
		{
			foreach (GfxCell cell in SelectedCells)
				cell.Selected = false;
			SelectionChanged?.Invoke(this, EventArgs.Empty);
		}

		public void BeginUpdate()
		{
			_updateCount++;
		}

		public void EndUpdate()
		{
			if (_updateCount > 0 && --_updateCount == 0)
				Repaint();
		}

		public void Repaint()
		{
			if (_updateCount == 0)
				Invalidate();
		}

		public void DrawRubberbandLine(Point ptStart, Point ptEnd)
		{
			_rubberbandStart = ptStart;
			_rubberbandEnd = ptEnd;
			Invalidate();
		}

		public void EraseRubberbandLine()
		{
			_rubberbandStart = null;
			Invalidate();
		}

		/// <summary>
		/// Paints the canvas (cells and the paint hooks) into the given graphics, as for printing.
		/// </summary>
		public void Print(PaintEventArgs e)
		{
			PaintCanvas(e);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			if (CustomBackGroundBrush != null)
				e.Graphics.FillRectangle(CustomBackGroundBrush, ClientRectangle);
			e.Graphics.ScaleTransform(_zoomFactor, _zoomFactor);
			PaintCanvas(e);
			if (_rubberbandStart.HasValue)
				e.Graphics.DrawLine(CustomRubberBandPen ?? Pens.Black, _rubberbandStart.Value, _rubberbandEnd);
			PaintOverlay?.Invoke(this, e);
		}

		/// <summary>
		/// A double click goes to the innermost cell under the mouse.
		/// </summary>
		protected override void OnMouseDoubleClick(MouseEventArgs e)
		{
			base.OnMouseDoubleClick(e);
			GetCellAt(PointToCanvas(e.Location))?.RaiseDoubleClick(e);
		}

		internal void OnCellAdded(GfxCell cell)
		{
			CellAdded?.Invoke(this, new GfxCellEventArgs(cell));
			Repaint();
		}

		internal void OnCellChanged(GfxCell cell)
		{
			CellChanged?.Invoke(this, new GfxCellEventArgs(cell));
			Repaint();
		}

		/// <summary>
		/// A cell was selected or deselected: the selection of the control changed.
		/// </summary>
		internal void OnCellSelectionChanged(GfxCell cell)
		{
			SelectionChanged?.Invoke(this, EventArgs.Empty);
		}

		internal void OnCellRemoved(GfxCell cell)
		{
			if (_focusedCell == cell)
				FocusedCell = null;
			CellRemoved?.Invoke(this, new GfxCellEventArgs(cell));
			Repaint();
		}

		private void PaintCanvas(PaintEventArgs e)
		{
			AdditionalPaintBelow?.Invoke(this, e);
			foreach (GfxCell cell in _cells)
				cell.Paint(e);
			AdditionalPaint?.Invoke(this, e);
		}

		private GfxCell GetNeighborCell(GfxCell cell, GfxDirection direction)
		{
			return NeighborCellHandler != null && cell != null ? NeighborCellHandler(cell, direction, false) : null;
		}

		private static IEnumerable<GfxCell> AllCells(GfxCellCollection cells)
		{
			foreach (GfxCell cell in cells)
			{
				yield return cell;
				foreach (GfxCell child in AllCells(cell.Cells))
					yield return child;
			}
		}
	}
}
