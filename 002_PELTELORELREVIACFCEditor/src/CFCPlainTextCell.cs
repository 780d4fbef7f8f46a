using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.CFCEditor
{
	#region Interfaces

	internal interface ICFCPlainTextCell : ICFCTextCell
	{
	}

	#endregion

	/// <summary>
	/// Text cell that is edited in place through a TextBox laid over the diagram control. While
	/// editing, _textBox is non-null; EndEdit removes it and sets it back to null.
	/// </summary>
	internal class CFCPlainTextCell : CFCTextCell, ICFCPlainTextCell
	{
		private TextBox _textBox;
		private bool _multiline;
		private bool _hasFrame;
		private string _defaultText;
		private StringFormat _stringFormat;

		public CFCPlainTextCell(GfxEdAdapter adapter, long nItemId, bool multiline, bool hasFrame, StringAlignment alignment, string defaultText)
			: base(adapter, nItemId)
		{
			// The item behind this cell is expected to be an ICFCText; its current text seeds the
			// cell text.
			ICFCText text = adapter.Host.ImplementationObject.Find(nItemId) as ICFCText;
			Debug.Assert(text != null);
			base.Text = text.Text;

			_multiline = multiline;
			_hasFrame = hasFrame;
			_defaultText = defaultText;

			_stringFormat = new StringFormat(StringFormat.GenericDefault);
			_stringFormat.Alignment = alignment;
			// NoWrap keeps the text on one line per line break, and NoClip lets the text draw
			// beyond the cell bounds.
			_stringFormat.FormatFlags = StringFormatFlags.NoWrap | StringFormatFlags.NoClip;
			_stringFormat.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.None;
			_stringFormat.LineAlignment = StringAlignment.Center;
			_stringFormat.Trimming = StringTrimming.EllipsisCharacter;
		}

		public override StringFormat StringFormat
		{
			get { return _stringFormat; }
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
				GfxEdControl control = Control;
				if (control != null)
				{
					using (Graphics g = control.CreateGraphics())
					{
						// A width of -1 means the measured width is not limited, so the preferred
						// size follows the full text.
						SizeF size = g.MeasureString(Text, Font, -1, _stringFormat);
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

			// Measured without _stringFormat, so this can differ slightly from PreferredSize.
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
			get
			{
				// Only modifiable text items can be selected; a missing item counts as not
				// selectable.
				ICFCText text = Adapter.Host.ImplementationObject.Find(ItemId) as ICFCText;
				if (text == null)
					return false;
				return text.Modifiable;
			}
		}

		protected override CFCTextCell GetInputAssistantTargetCell()
		{
			return null;
		}

		protected override void OnPaintCellLayer(PaintEventArgs e)
		{
			base.OnPaintCellLayer (e);

			using (Brush bruFill = new SolidBrush(this.Selected ? SelectedBackColor : base.BackColor))
			{
				Rectangle r = base.AbsoluteBounds;
				// With a frame, the fill is inset by one pixel on every side so the frame drawn
				// elsewhere stays visible.
				if (_hasFrame)
				{
					r.X++;
					r.Y++;
					r.Width -= 2;
					r.Height -= 2;
				}
				e.Graphics.FillRectangle(bruFill, r);
			}

			using (Brush bruText = new SolidBrush(this.Selected ? SelectedDarkBackColor : base.ForeColor))
			{
				string text = base.Text;
				// An empty text shows the default text as a placeholder; the stored text stays
				// empty.
				if (string.IsNullOrEmpty(text) && !string.IsNullOrEmpty(_defaultText))
					text = _defaultText;
				e.Graphics.DrawString(text, base.Font, bruText, base.AbsoluteBounds, _stringFormat);
			}
		}

		protected override void OnClick(EventArgs e)
		{
			// No editing while inline monitoring is active or the editor is read-only.
			if (Adapter.InlineMonitoring != null)
				return;

			if (Adapter.ReadOnly)
				return;

			base.OnClick (e);

			// If Cell had been deselected during the click, the edit process must not be started.
			if (this.Selected)
				this.BeginEdit();
		}

		/// <summary>
		/// Activates a text box for editing the cell's text. If this method succeeds, it is true, if the corresponding
		/// text element is defined to be non-modifiable it is false.
		/// </summary>
		/// <returns>If this method succeeds, it returns true, if the corresponding text element is defined to be non-modifiable it returns false.</returns>
		public bool BeginEdit()
		{
			// Any edit already running is closed first and its text committed; if that commit is
			// cancelled, no new edit starts.
			if (!EndEdit(false, false))
				return false;

			// Throws if the item is not an ICFCText, because this is a direct cast and not an
			// "as".
			if (((ICFCText)Adapter.Host.ImplementationObject.Find(ItemId)).Modifiable)
			{
				CancelEventArgs cancelArgs = new CancelEventArgs();
				OnBeforeEdit(cancelArgs);
				if (cancelArgs.Cancel)
					return false;

				if (Control != null)
				{
					Font font = base.Font;
					// The TextBox sits on the control in screen pixels, so the font is scaled by
					// the zoom; at zoom 2 a 10 pt font becomes 20 pt.
					if (Control.ZoomFactor != 1.0F)
						font = new Font(font.FontFamily, font.Size * Control.ZoomFactor, font.Style);

					Rectangle r = Control.RectangleToControl(base.AbsoluteBounds);

					_textBox = new TextBox();
					_textBox.AcceptsReturn = true;
					_textBox.AcceptsTab = false;
					// A TextBox cannot show a transparent background, so white is used instead.
					_textBox.BackColor = base.BackColor == Color.Transparent ? Color.White : base.BackColor;
					_textBox.Font = font;
					_textBox.ForeColor = base.ForeColor;
					_textBox.Multiline = _multiline;
					_textBox.WordWrap = false;
					_textBox.Text = base.Text;
					_textBox.KeyDown += new KeyEventHandler(OnTextBoxKeyDown);
					_textBox.TextChanged += new EventHandler(OnTextBoxTextChanged);
					Control.Controls.Add(_textBox);

					// Bounds are set after the box is added, because AdaptTextBoxBounds does
					// nothing until the handle exists.
					AdaptTextBoxBounds();

					_textBox.Focus();
					// Losing focus ends the edit and commits the text; see OnControlFocusChanged.
					Control.FocusChanged += new EventHandler(OnControlFocusChanged);

					if (_multiline)
					{
						// Add a label at the bottom with information about the special command for a new line
						Label lbl = new Label();
						lbl.Text = Strings.PressCtrlEnterForANewLine;
						lbl.BackColor = base.BackColor == Color.Transparent ? Color.White : base.BackColor;
						lbl.ForeColor = Color.DarkGray;
						lbl.AutoSize = true;
						lbl.TextAlign = System.Drawing.ContentAlignment.BottomRight;
						lbl.Font = Control.Font;
						lbl.Dock = DockStyle.Bottom;
						_textBox.Controls.Add(lbl);
					}

					return true;
				}
			}
			return false;
		}

		private void AdaptTextBoxBounds()
		{
			if (_textBox == null || !_textBox.IsHandleCreated)
				return;

			using (Graphics g = _textBox.CreateGraphics())
			{
				// Increase size of textbox while typing
				Size size = g.MeasureString(_textBox.Text, _textBox.Font).ToSize();
				// The width covers at least the Ctrl+Enter hint plus 32 pixels of margin, so the
				// hint label fits even for short text.
				size.Width = Math.Max(size.Width, g.MeasureString(Strings.PressCtrlEnterForANewLine, _textBox.Font).ToSize().Width) + 32;
				if (_multiline)
					size.Height = GetLineCount(_textBox.Text) * Adapter.GridSize + 48;
				else
					size.Height = Adapter.GridSize;

				// The box is placed only by location; its size comes from the measured text.
				Point p = Control.PointToControl(base.AbsoluteLocation);
				_textBox.Bounds = new Rectangle(p, size);
			}
		}

		private static int GetLineCount(string stText)
		{
			int nLineCount = 1;
			// Only '\n' is counted, so "a\r\nb" counts as 2 lines.
			foreach (char c in stText)
				if (c == '\n')
					nLineCount++;
			return nLineCount;
		}

		/// <summary>
		/// Same as BeginEdit with additional parameter cInitial, which will be set to the text box text.
		/// The selection start in the text box will point after the initial char.
		/// </summary>
		public override bool BeginEdit(char cInitial)
		{
			try
			{
				if (this.BeginEdit())
				{
					Debug.Assert(_textBox != null);
					// Replaces the loaded text with the single typed character and puts the caret
					// after it.
					_textBox.Text = new string(cInitial, 1);
					_textBox.Select(1, 0);
					return true;
				}
				else
					return false;
			}
			catch
			{
				return false;
			}
		}

		public override bool BeginEdit(int nSelectionStart, int nSelectionLength)
		{
			try
			{
				if (this.BeginEdit())
				{
					Debug.Assert(_textBox != null);
					_textBox.Select(nSelectionStart, nSelectionLength);
					return true;
				}
				else
					return false;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Ends editing the cell text and puts the text into the corresponding text element
		/// </summary>
		/// <returns>true if the editing process could be ended</returns>
		public override bool EndEdit(bool bCancel, bool bByKeyboard)
		{
			string stNewText = null;
			if (_textBox != null && Control != null)
			{
				// Focus is read before the box is removed; afterwards it would no longer hold
				// focus, and the control would not get it back.
				bool bFocused = _textBox.ContainsFocus;
				GfxEdControl c = Control;
				Debug.Assert(c != null);
				c.FocusChanged -= new EventHandler(OnControlFocusChanged);
				c.Controls.Remove(_textBox);
				if (bFocused)
					c.Focus();

				stNewText = _textBox.Text;
				_textBox.KeyDown -= new KeyEventHandler(OnTextBoxKeyDown);
				_textBox.TextChanged -= new EventHandler(OnTextBoxTextChanged);
				// Disposing the box also disposes the hint label it contains.
				_textBox.Dispose();
				// Set to null before OnAfterEdit, so a BeginEdit called again from that handler
				// does not find the old box.
				_textBox = null;

				// Give back selection to parent if focused by side effect from ending editing process using special key combination
				if (bByKeyboard)
					if (Selected && Parent != null)
					{
						Selected = false;
						Parent.Selected = true;
					}

				ICFCText iText = (ICFCText)Adapter.Host.ImplementationObject.Find(this.ItemId);
				// Item lookup is a direct cast, so a missing or non-text item throws here.
				if (!bCancel && stNewText != iText.Text)
				{
					AfterEditCancelEventArgs cargs = new AfterEditCancelEventArgs(stNewText);
					OnAfterEdit(cargs);
					if (cargs.Cancel)
						return false;
				}
			}
			// Cell text changes only when a non-cancelled edit was running; without an active
			// edit, only OnEditDone is raised.
			if (stNewText != null)
				if (!bCancel)
					Text = stNewText;
			
			OnEditDone(EventArgs.Empty);
			return true;
		}

		/// <summary>
		/// Performs editing with the keyboard
		/// </summary>
		public override void DoEdit(string stNewText)
		{
			// Runs a full begin, set and commit cycle, so the usual edit events are raised.
			if (!BeginEdit())
				return;
			Debug.Assert(_textBox != null);
			_textBox.Text = stNewText;
			EndEdit(false, false);
		}

		/// <summary>
		/// delegates to the SelectionStart property of the TextBox, which is currently in edit mode
		/// </summary>
		/// <returns>first selected character in the text</returns>
		public override int SelectionStart
		{
			get
			{
				if (_textBox != null)
					return _textBox.SelectionStart;
				else
					return 0;
			}
		}

		/// <summary>
		/// delegates to the SelectionLength property of the TextBox, which is currently in edit mode if editing
		/// or to this.Text if not editing
		/// </summary>
		/// <returns>the length of the selected text</returns>
		public override int SelectionLength
		{
			get
			{
				if (_textBox != null)
					return _textBox.SelectionLength;
				else
					return base.Text.Length;
			}
		}

		private void OnControlFocusChanged(object sender, EventArgs e)
		{
			if (!Focused)
				EndEdit(false, false);
		}

		public override GfxCell GetNeighborCell(GfxDirection direction, bool bAlternative)
		{
			return this.Parent as CFCBasicElementCell;
		}

		private void OnTextBoxKeyDown(object sender, KeyEventArgs e)
		{
			// Escape aborts editing, Enter ends editing, Strg+Enter inserts a new line

			switch (e.KeyCode)
			{
				case Keys.Return:
					// Plain Enter commits; Ctrl+Enter falls through, and the multiline TextBox
					// inserts the new line.
					if ((e.Modifiers & Keys.Control) == 0)
						EndEdit(false, true);
					break;
				case Keys.Escape:
					EndEdit(true, true);
					break;
			}
		}

		private void OnTextBoxTextChanged(object sender, EventArgs e)
		{
			AdaptTextBoxBounds();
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
