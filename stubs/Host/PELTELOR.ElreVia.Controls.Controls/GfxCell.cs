// Stands in for the host framework's GfxCell: a cell of the graphics editor control, placed in its parent
// cell (or on the canvas), painted in layers below, on and above the cell layer.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.Controls
{
	public class GfxCell
	{
		public static readonly GfxCellAttributes DefaultAttributes = CreateDefaultAttributes();

		private Rectangle _bounds;

		private string _text = string.Empty;

		private GfxCellCollection _cells;

		private GfxCellAttributes _attributes;

		private bool _selected;

		public GfxCell()
		{
			LocalVisible = true;
			LocalEnabled = true;
		}

		public event EventHandler<GfxCellTextChangedEventArgs> TextChanged;

		public GfxCell Parent { get; internal set; }

		internal GfxEdControl OwnerControl { get; set; }

		public GfxEdControl Control
		{
			get { return Parent != null ? Parent.Control : OwnerControl; }
		}

		public GfxCellCollection Cells
		{
			get { return _cells ?? (_cells = new GfxCellCollection(this)); }
		}

		public GfxCellAttributes Attributes
		{
			get { return _attributes ?? DefaultAttributes; }
			set { _attributes = value; Invalidate(); }
		}

		public virtual string Text
		{
			get { return _text; }
			set
			{
				if (_text == value)
					return;
				string stOldText = _text;
				_text = value ?? string.Empty;
				OnTextChanged(new GfxCellTextChangedEventArgs(this, stOldText, _text));
			}
		}

		public Rectangle Bounds
		{
			get { return _bounds; }
			set { _bounds = value; Invalidate(); }
		}

		public Point Location
		{
			get { return _bounds.Location; }
			set { Bounds = new Rectangle(value, _bounds.Size); }
		}

		public Size Size
		{
			get { return _bounds.Size; }
			set { Bounds = new Rectangle(_bounds.Location, value); }
		}

		public int Left
		{
			get { return _bounds.Left; }
			set { Location = new Point(value, _bounds.Top); }
		}

		public int Top
		{
			get { return _bounds.Top; }
			set { Location = new Point(_bounds.Left, value); }
		}

		public int Width
		{
			get { return _bounds.Width; }
			set { Size = new Size(value, _bounds.Height); }
		}

		public int Height
		{
			get { return _bounds.Height; }
			set { Size = new Size(_bounds.Width, value); }
		}

		public int Right
		{
			get { return _bounds.Right; }
		}

		public int Bottom
		{
			get { return _bounds.Bottom; }
		}

		/// <summary>
		/// The location on the canvas: the own location added to the parents' locations.
		/// </summary>
		public Point AbsoluteLocation
		{
			get
			{
				Point location = Location;
				for (GfxCell parent = Parent; parent != null; parent = parent.Parent)
					location.Offset(parent.Location);
				return location;
			}
		}

		public Rectangle AbsoluteBounds
		{
			get { return new Rectangle(AbsoluteLocation, Size); }
		}

		public bool LocalVisible { get; set; }

		public bool LocalEnabled { get; set; }

		public bool Visible
		{
			get { return LocalVisible && (Parent == null || Parent.Visible); }
			set { LocalVisible = value; }
		}

		public bool Enabled
		{
			get { return LocalEnabled && (Parent == null || Parent.Enabled); }
			set { LocalEnabled = value; }
		}

		public bool Selected
		{
			get { return _selected; }
			set
			{
				if (_selected == value)
					return;
				_selected = value;
				OnSelectedChanged(EventArgs.Empty);
				Control?.OnCellSelectionChanged(this);
			}
		}

		public bool Focused
		{
			get { return Control != null && Control.FocusedCell == this; }
		}

		public Color BackColor
		{
			get { return (Attributes[StandardCellAttributes.BACK_COLOR] as Color?) ?? Color.White; }
			set { OwnAttributes().Define(StandardCellAttributes.BACK_COLOR, value); }
		}

		public Color ForeColor
		{
			get { return (Attributes[StandardCellAttributes.FORE_COLOR] as Color?) ?? Color.Black; }
			set { OwnAttributes().Define(StandardCellAttributes.FORE_COLOR, value); }
		}

		public Font Font
		{
			get { return (Attributes[StandardCellAttributes.FONT] as Font) ?? SystemFonts.DefaultFont; }
			set { OwnAttributes().Define(StandardCellAttributes.FONT, value); }
		}

		public virtual bool UserCanMove { get; set; }

		public virtual bool UserCanResize { get; set; }

		public virtual bool UserCanSelect { get; set; }

		public virtual Rectangle DisplayRectangle
		{
			get { return new Rectangle(Point.Empty, Size); }
		}

		public virtual Size PreferredSize
		{
			get { return Size; }
		}

		public virtual Size GetPreferredSize(Graphics measurementGraphics)
		{
			return PreferredSize;
		}

		/// <summary>
		/// Turns a rectangle in this cell's coordinates into canvas coordinates.
		/// </summary>
		public Rectangle RectangleToCanvas(Rectangle rect)
		{
			rect.Offset(AbsoluteLocation);
			return rect;
		}

		/// <summary>
		/// The visible child cell whose bounds hold the point (in this cell's coordinates), the topmost first.
		/// </summary>
		public GfxCell GetChildAt(Point point)
		{
			if (_cells == null)
				return null;
			for (int i = _cells.Count - 1; i >= 0; i--)
			{
				if (_cells[i].Visible && _cells[i].Bounds.Contains(point))
					return _cells[i];
			}
			return null;
		}

		public bool Contains(GfxCell cell, bool recursive)
		{
			for (GfxCell parent = cell?.Parent; parent != null; parent = recursive ? parent.Parent : null)
			{
				if (parent == this)
					return true;
			}
			return false;
		}

		public void Focus()
		{
			if (Control != null)
				Control.FocusedCell = this;
		}

		public void Invalidate()
		{
			Control?.Invalidate();
		}

		public void Refresh()
		{
			Control?.Refresh();
		}

		protected virtual void OnTextChanged(EventArgs e)
		{
			TextChanged?.Invoke(this, e as GfxCellTextChangedEventArgs ?? new GfxCellTextChangedEventArgs(this, Text, Text));
			Control?.OnCellChanged(this);
		}

		protected virtual void OnSelectedChanged(EventArgs e)
		{
		}

		protected virtual void OnClick(EventArgs e)
		{
		}

		protected virtual void OnDoubleClick(EventArgs e)
		{
		}

		internal void RaiseDoubleClick(EventArgs e)
		{
			OnDoubleClick(e);
		}

		protected virtual void OnMouseEnter(EventArgs e)
		{
		}

		protected virtual void OnMouseLeave(EventArgs e)
		{
		}

		protected virtual void OnPaintBelowCellLayer(PaintEventArgs e)
		{
		}

		protected virtual void OnPaintCellLayer(PaintEventArgs e)
		{
		}

		protected virtual void OnPaintAboveCellLayer(PaintEventArgs e)
		{
		}

		/// <summary>
		/// Paints the cell and its visible children layer by layer.
		/// </summary>
		internal void Paint(PaintEventArgs e)
		{
			if (!Visible)
				return;
			OnPaintBelowCellLayer(e);
			OnPaintCellLayer(e);
			if (_cells != null)
			{
				foreach (GfxCell cell in _cells)
					cell.Paint(e);
			}
			OnPaintAboveCellLayer(e);
		}

		private GfxCellAttributes OwnAttributes()
		{
			if (_attributes == null)
				_attributes = new GfxCellAttributes(DefaultAttributes);
			return _attributes;
		}

		private static GfxCellAttributes CreateDefaultAttributes()
		{
			GfxCellAttributes attributes = new GfxCellAttributes();
			attributes.Define(StandardCellAttributes.FORE_COLOR, Color.Black);
			attributes.Define(StandardCellAttributes.BACK_COLOR, Color.White);
			attributes.Define(StandardCellAttributes.FONT, SystemFonts.DefaultFont);
			return attributes;
		}
	}
}
