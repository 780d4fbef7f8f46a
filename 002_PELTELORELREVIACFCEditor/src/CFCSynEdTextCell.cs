/*
 * Shows, sizes and edits one text item of a CFC diagram, reading its string from the
 * implementation object by item id. Painting picks a background (selection or execution point),
 * ellipsis trimming near page margins, and one of three styles: instance names in the connection
 * colour, a shortened expression form, or plain text. BeginEdit builds a Panel on the host control
 * holding a single-line IEC text editor and a "..." input assistant button, and stores the editor
 * in the panel's Tag, where InlineEditor reads it back. EndEdit removes the panel, disposes the
 * editor, lets after-edit handlers veto, and writes the trimmed text back. m_Panel marks an open
 * edit, m_nButtonSize is computed in BeginEdit and reused by AdaptPanelBounds, and
 * m_bAutoTextPrepared changes what selecting, cancelling and losing focus do.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CFCEditor
{
	/// <summary>
	/// この CFC 固有のセルクラスは、文字列セルを表します。
	/// </summary>
    internal class CFCSynEdTextCell : CFCTextCell, ICFCSynEdTextCell
	{
		/// <summary>
		/// Non-null only while an inline edit is open; its Tag holds the editor, and EndEdit sets
		/// it back to null.
		/// </summary>
		private Panel m_Panel;
		/// <summary>
		/// When true, BeginEdit leaves the text unselected, and a focus change while the parent
		/// CFCEditor has a LastAutoName cancels the edit. A cancel then also resets the text to
		/// "???".
		/// </summary>
		private bool m_bAutoTextPrepared = false;
        /// <summary>
        /// Button width in zoomed pixels, set in BeginEdit and added to the panel width by
        /// AdaptPanelBounds.
        /// </summary>
        private int m_nButtonSize;
		/// <summary>
		/// One instance is shared by every cell. OnPaintCellLayer rewrites its Trimming before
		/// drawing, and PreferredSize measures with whatever value the last paint left.
		/// </summary>
		private static readonly StringFormat s_stringFormat;

		static CFCSynEdTextCell()
		{
			// Single line with no wrapping or clipping, vertically centred; with HotkeyPrefix.None
			// an '&' is drawn as itself.
			s_stringFormat = new StringFormat(StringFormat.GenericDefault);
			s_stringFormat.Alignment		= StringAlignment.Near;
			s_stringFormat.FormatFlags		= StringFormatFlags.NoWrap | StringFormatFlags.NoClip;
			s_stringFormat.HotkeyPrefix		= HotkeyPrefix.None;
			s_stringFormat.LineAlignment	= StringAlignment.Center;
			s_stringFormat.Trimming			= StringTrimming.None;
		}

		public CFCSynEdTextCell(GfxEdAdapter adapter, long nItemId)
			: base(adapter, nItemId)
		{
			// The item id must resolve to an ICFCText. Its text is copied into Text only here;
			// later edits set Text through EndEdit.
			ICFCText cfcText = adapter.Host.ImplementationObject.Find(nItemId) as ICFCText;
			Debug.Assert(cfcText != null);
			Text = cfcText.Text;
		}

		/// <summary>
		/// テキストの表示用文字列を取得または設定します。
		/// </summary>
        public string DisplayText
        {
            // Holds the shortened expression form computed during painting, and BeginEdit clears
            // it. GetPreferredSize measures it instead of Text when it is non-empty.
            get;
            set;
        }

        /// <summary>
		/// このセルがボックス要素のインスタンス名テキストかどうかを表す値を取得します。
		/// </summary>
		public bool IsInstanceText
        {
			// True only for a text whose parent is a CFCCell of box type, where it sits at Texts
			// index Inputs.Count + Outputs.Count + 1. For example, a box with 2 inputs and 1
			// output is checked at Texts[4].
			get 
			{
				if (this.Parent != null && this.Parent is CFCCell)
				{
					ICFCText text = (ICFCText)Adapter.Host.ImplementationObject.Find(ItemId);
					ICFCElement element = Adapter.Host.ImplementationObject.Find((Parent as CFCCell).ItemId) as ICFCElement;
					if(element != null)
					{
						if (TypeGuidAttribute.FromObject(element).Guid == APEnvironment.CFCBoxElementTypeGuid
							&& element.Texts[element.Inputs.Count + element.Outputs.Count +1] == text)
							return true;
						else
							return false;						
					}
					return false;
				}
				return false;
			}
		}

		/// <summary>
		/// このセルで文字列の書式を設定するために使用される <see cref="System.Drawing.StringFormat"/> を取得します。
		/// </summary>
		public override StringFormat StringFormat { get { return s_stringFormat; } }

		/// <summary>
		/// このセルを表示する <see cref="System.Drawing.Rectangle"/> を取得します。
		/// </summary>
		public override Rectangle DisplayRectangle 
        {
			// Local coordinates: the origin is (0,0) and the size is the cell's Size.
			get { return new Rectangle(System.Drawing.Point.Empty, Size); }
		}
		
		/// <summary>
        /// このテキストセルに指定された文字列を表示するための推定の領域サイズを取得します。
        /// </summary>
		public override Size PreferredSize
		{
			get
			{
				// Needs a Graphics from the host control to measure anything; without a control it
				// returns the current Size.
				GfxEdControl control = Control;
				if(control != null)
				{
					using(Graphics g = control.CreateGraphics())
					{
						SizeF sizefText = g.MeasureString(Text, Font, -1, s_stringFormat);
                        return sizefText.ToSize();
					}
				}
				else
					return Size;
			}
		}

		/// <summary>
		/// Measures the raw Text when no shortened form is set. Otherwise it measures DisplayText
		/// and adds one grid step of width for the marks that painting draws before the shortened
		/// text.
		/// </summary>
		public override Size GetPreferredSize (Graphics measurementGraphics)
		{
			if (measurementGraphics == null)
				throw new ArgumentNullException ("measurementGraphics");
			if (String.IsNullOrEmpty(DisplayText))
				return measurementGraphics.MeasureString (Text, Font).ToSize ();

			Size size = measurementGraphics.MeasureString(DisplayText, Font).ToSize();
			// For example, a shortened text measuring 40 wide with GridSize 10 gives a width of
			// 50.
			size.Width += Adapter.GridSize;
			return size;
		}

		/// <summary>
		/// 現在のユーザーがこのセルを移動できるかどうかを示す値を取得します。
		/// </summary>
		/// <value>常に<c>false</c>です。</value>
		public override bool UserCanMove
		{
			get { return false; }
		}

		/// <summary>
		/// 現在のユーザーがこのセルのサイズを変更できるかどうかを示す値を取得します。
		/// </summary>
		/// <value>常に<c>false</c>です。</value>
		public override bool UserCanResize
		{
			get { return false; }
		}

		/// <summary>
		/// A cell is selectable only while its item still resolves to an ICFCText marked
		/// Modifiable.
		/// </summary>
		public override bool UserCanSelect
		{
			get
			{
				ICFCText cfcText = Adapter.Host.ImplementationObject.Find(ItemId) as ICFCText;
				if (cfcText == null)
					return false;
				return cfcText.Modifiable;
			}
		}

		/// <summary>
		/// 文字列セルで排他制御の対象となるセルを返します。(抽象クラス用の実装)
		/// </summary>
		/// <returns>常に<c>null</c>を返します。</returns>
		protected override CFCTextCell GetInputAssistantTargetCell()
		{
			return null;
		}

		#region 描画/マウス

		/// <summary>
		/// 文字列セルを描画します。
		/// </summary>
		/// <param name="e">文字列を描画する <see cref="System.Windows.Forms.PaintEventArgs"/>。</param>
		protected override void OnPaintCellLayer(System.Windows.Forms.PaintEventArgs e)
		{
            base.OnPaintCellLayer(e);

            // Walks up to the outermost cell; trimming is decided only when that root is a CFCCell
            // whose element is found.
            GfxCell myParent = this;
            while (myParent != null && myParent.Parent != null)
                myParent = myParent.Parent;

            if (myParent is CFCCell)
            {
                ICFCElement2 element = Adapter.Host.ImplementationObject.Find((myParent as CFCCell).ItemId) as ICFCElement2;
                if (element != null)
                {
                    // Ellipsis trimming is used when the element is in the top area and the cell
                    // lies fully inside its left margin rectangle, or the element is in the bottom
                    // area and the cell lies fully inside the right margin.
                    bool bTrim = (element.PageArea == PageArea.Top && Adapter.GetMarginRect(element, PageArea.Left).Contains(AbsoluteBounds))
                        || (element.PageArea == PageArea.Bottom && Adapter.GetMarginRect(element, PageArea.Right).Contains(AbsoluteBounds));
                    s_stringFormat.Trimming = bTrim ? StringTrimming.EllipsisCharacter : StringTrimming.None;
                }
            }

			// Background is transparent unless the cell is selected, and an execution-point colour
			// replaces either choice.
			Color background = Selected ? this.SelectedBackColor : Color.Transparent;
			Color c;
			if(Common.NeedsAlternativeBGColorForExecutionPoint(Adapter, this.ItemId, out c))
				background = c;

			using(Brush brush = new SolidBrush(background))
			{
				// The fill is inset one pixel on each side. For example, bounds (10,10,100,20) are
				// filled as (11,11,98,18), so the outline stays visible.
				Rectangle rect = AbsoluteBounds;
				rect.X++;
				rect.Y++;
				rect.Width-=2;
				rect.Height-=2;
				e.Graphics.FillRectangle(brush, rect);
			}

            // Instance names use the pins-and-connections colour and return early, so they are
            // never drawn in shortened form.
            if (IsInstanceText)
            {
                using (Brush brush = new SolidBrush(Selected ? this.SelectedDarkBackColor : Adapter.CstPaintColorItems.PenCommonDefaultPinsAndConnections.Color))
                {
                    e.Graphics.DrawString(Text, Font, brush, AbsoluteBounds, s_stringFormat);
                }
				return;
            }

			string tmp;
			// When a shortened form is available it is stored in DisplayText, which also changes
			// what GetPreferredSize reports afterwards.
			bool useAlternativeText = Common.CanUseShortenedExpressionText(Adapter, Text, out tmp);
			if (useAlternativeText)
				DisplayText = tmp;
            if (useAlternativeText && !String.IsNullOrEmpty(DisplayText))
			{
				using(Brush brush = new SolidBrush(Selected ? this.SelectedDarkBackColor : ForeColor))
                {
					using (Pen linePen = new Pen(Selected ? SelectedDarkBackColor : ForeColor))
                    {
						Rectangle rect = AbsoluteBounds;
						// Draws three horizontal marks half a grid step long, centred at half a
						// grid step down. With GridSize 12 the offset is 2, so marks sit at y+4,
						// y+6 and y+8 from x to x+6, and the text starts at x+6.
						int linePenOffset = (Adapter.GridSize / 4) - 1;
                        int startPointY = Adapter.GridSize / 2;
						e.Graphics.DrawLine(linePen, new Point(rect.X, rect.Y + startPointY - linePenOffset), new Point(rect.X + startPointY, rect.Y + startPointY - linePenOffset));
						e.Graphics.DrawLine(linePen, new Point(rect.X, rect.Y + startPointY), new Point(rect.X + startPointY, rect.Y + startPointY));
						e.Graphics.DrawLine(linePen, new Point(rect.X, rect.Y + startPointY + linePenOffset), new Point(rect.X + startPointY, rect.Y + startPointY + linePenOffset));
						e.Graphics.DrawString(DisplayText, Font, brush, new Rectangle(rect.X + startPointY, rect.Y, rect.Width, rect.Height), s_stringFormat);
                    }
                }
            }
            else
			{
			    using(Brush brush = new SolidBrush(Selected ? this.SelectedDarkBackColor : ForeColor))
				{
                    e.Graphics.DrawString(Text, Font, brush, AbsoluteBounds, s_stringFormat);
				}
			}
		}

		/// <summary>
		/// Clicks act only when no inline monitoring is active and the adapter is writable. Editing
		/// starts only if the base click left the cell selected.
		/// </summary>
		protected override void OnClick(EventArgs e)
        {
			if (Adapter.InlineMonitoring == null && !Adapter.ReadOnly)
            {
				base.OnClick(e);
				if (Selected)
					BeginEdit();
			}
		}

		#endregion

		#region インライン編集

		/// <summary>
		/// テキスト編集を開始します。
		/// </summary>
		/// <returns>インライン編集を開始できた場合は<c>true</c>、それ以外は<c>false</c>。</returns>
		public bool BeginEdit()
		{
			// Closes and commits any edit already open on this cell first. If an after-edit
			// handler vetoes that commit, no new edit starts.
			if (!EndEdit(false, false))
				return false;

			// This hard cast throws if the item is no longer an ICFCText.
			ICFCText cfcText = (ICFCText)Adapter.Host.ImplementationObject.Find(ItemId);
			if (cfcText.Modifiable)
			{
				System.ComponentModel.CancelEventArgs cancelArgs = new System.ComponentModel.CancelEventArgs();
				// Before-edit listeners can veto the edit by setting Cancel.
				OnBeforeEdit(cancelArgs);
				if (cancelArgs.Cancel)
					return false;

                // Without a host control nothing is built and the method returns false.
                if (this.Control != null)
                {
                    m_nButtonSize = 24;
                    // Cleared so GetPreferredSize below measures the full Text rather than the
                    // shortened form.
                    DisplayText = null;
                    Size preferredInlineStringSize;
                    using (Graphics g = Control.CreateGraphics())
                    {
                        // Button width is the width of "..." plus one grid step, and that grid
                        // step is scaled when zoom is below 1. For example, "..." 15 wide with
                        // GridSize 10 gives 25 at zoom 1, and 15+5=20 at zoom 0.5.
                        m_nButtonSize = g.MeasureString("...", Font).ToSize().Width + (Control.ZoomFactor < 1 ? (int)(Adapter.GridSize * Control.ZoomFactor) : Adapter.GridSize);
                        preferredInlineStringSize = GetPreferredSize(g);
                    }
                    // Cell bounds in control coordinates, widened to the measured text width when
                    // the cell is narrower.
                    Rectangle textCellBounds = Control.RectangleToControl(AbsoluteBounds);
                    if (textCellBounds.Width < preferredInlineStringSize.Width)
                        textCellBounds.Width = preferredInlineStringSize.Width;

                    Font font = Font;
                    if (Control.ZoomFactor != 1)
                    {
                        // Scales again for any zoom other than 1. Continuing the example, 20 at
                        // zoom 0.5 becomes 10, and 25 at zoom 2 becomes 50.
                        m_nButtonSize = (int)(m_nButtonSize * Control.ZoomFactor);
                        // A zoomed copy of the font for the editor and button; the cell's own Font
                        // is unchanged.
                        font = new Font(Font.FontFamily, Font.Size * Control.ZoomFactor, Font.Style);
                    }

                    m_Panel = new Panel();                    
                    // Initial panel bounds: cell width plus the button and 6 zoomed pixels, and
                    // height plus 6. AdaptPanelBounds replaces these below.
                    m_Panel.Bounds = new Rectangle(textCellBounds.X, textCellBounds.Y, textCellBounds.Width + m_nButtonSize + (int)(6 * Control.ZoomFactor), textCellBounds.Height + 1 + 5);
                    // Focus arriving on the panel itself is forwarded to the editor.
                    m_Panel.GotFocus += OnPanelGotFocus;
                    IInputAssistantCategory[] categories = null;
                    categories = cfcText.InputAssistantCategories;

                    Button button = new Button();
                    button.FlatStyle = FlatStyle.Standard;
                    button.Text = "...";
                    button.Size = new Size(m_nButtonSize, m_Panel.Bounds.Height);
                    button.Location = new Point(m_Panel.Bounds.Width - button.Size.Width - (int)(6 * Control.ZoomFactor), 0);
                    button.Font = font;
                    button.Click += OnButtonClick;
                    button.Dock = DockStyle.Right;
                    // The button shows only when the text offers at least one input assistant
                    // category.
                    button.Visible = categories != null && categories.Length > 0;

                    ISingleLineIECTextEditor11 editor = APEnvironment.CreateSingleLineIECTextEditor();
                    Debug.Assert(editor != null);
                    editor.ConsiderIntelliSenseOptions = true;
                    editor.InputAssistantGuid = Adapter.Host.ObjectGuid;
                    editor.InputAssistantCategories = categories;
                    // A transparent cell background would not suit a text box, so white is used
                    // instead.
                    editor.BackColor = (this.BackColor == Color.Transparent ? Color.White : this.BackColor);
                    editor.Bounds = new Rectangle(0, 0, m_Panel.Bounds.Width - button.Bounds.Width, m_Panel.Bounds.Height);
                    editor.Font = font;
                    editor.ForeColor = this.ForeColor;
                    editor.Text = cfcText.Text;
                    // IntelliSense is wired whenever categories is non-null, even if the array is
                    // empty.
                    if (categories != null)
                        editor.SetIntelliSenseItemsCallback(new IntelliSenseItemsCallback2(EditorIntelliSenseItemsCallback));
                    // This callback handles LF and Escape, which end the edit.
                    editor.SetUserInputCallback(new UserInputCallback(EditorUserInputCallback));
                    editor.TextChanged += EditorTextChanged;
                    editor.SetInputAssistantArgumentsFormatters(EmptyInputAssistantArgumentsFormatter.SINGLETON,
                        EmptyInputAssistantArgumentsFormatter.SINGLETON,
                        EmptyInputAssistantArgumentsFormatter.SINGLETON,
                        EmptyInputAssistantArgumentsFormatter.SINGLETON,
                        EmptyInputAssistantArgumentsFormatter.SINGLETON);
                    // Selecting all text makes the first keystroke replace the old text, except
                    // for prepared auto text.
                    if (!this.m_bAutoTextPrepared)
                        editor.SelectAll();
                    editor.Control.Dock = DockStyle.Fill;

                    // The editor goes into both Tags: InlineEditor reads the panel's,
                    // OnButtonClick reads the button's, and EndEdit disposes the panel's.
                    m_Panel.Tag = editor;
                    button.Tag = editor;
                    m_Panel.BackColor = editor.Control.BackColor;
                    m_Panel.Controls.Add(editor.Control);
                    m_Panel.Controls.Add(button);
                    Control.Controls.Add(m_Panel);

                    // Recomputes the panel bounds from the current editor text, replacing those
                    // set above.
                    AdaptPanelBounds();
                    editor.Control.Focus();

                    // EndEdit removes this subscription.
                    Control.FocusChanged += OnControlFocusChanged;
                    return true;
                }
			}

			return false;
		}

		/// <summary>
		/// 初期値 <paramref name="cInitial"/> を指定してテキスト編集を開始します。
		/// </summary>
		/// <param name="cInitial">初期値となる文字</param>
		/// <returns>インライン編集を開始できた場合は<c>true</c>、それ以外は<c>false</c>。</returns>
		public override bool BeginEdit(char cInitial)
		{
			// Starts an edit and replaces the text with the one typed character, caret after it,
			// and starts auto-completion when the editor supports it. Any exception is swallowed
			// and reported as false.
			try
			{
				if (BeginEdit())
				{
					Debug.Assert(this.InlineEditor != null);
					this.InlineEditor.Text = new string(cInitial, 1);
					this.InlineEditor.Select(1, 0);
					if (this.InlineEditor is ISingleLineIECTextEditor8) // invoke auto completion
						((ISingleLineIECTextEditor8) this.InlineEditor).InvokeAfterUserInput(cInitial);
					return true;
				}
			}
			catch
			{
			}

			return false;
		}

		/// <summary>
		/// テキスト編集を開始して入力位置と選択範囲を指定します。
		/// </summary>
		/// <param name="nSelectionStart">入力開始位置。</param>
		/// <param name="nSelectionLength">選択範囲。</param>
		/// <returns>インライン編集を開始できた場合は<c>true</c>、それ以外は<c>false</c>。</returns>
		public override bool BeginEdit(int nSelectionStart, int nSelectionLength)
		{
			// Starts an edit and applies the requested selection. Exceptions are swallowed and
			// reported as false.
			try
			{
				if (BeginEdit())
				{
					Debug.Assert(this.InlineEditor != null);
					this.InlineEditor.Select(nSelectionStart, nSelectionLength);
					return true;
				}
			}
			catch
			{
			}

			return false;
		}

		/// <summary>
		/// 現在のインライン編集を終了します。
		/// </summary>
		/// <param name="bCancel">文字列の編集をキャンセルする場合は<c>true</c>、それ以外は<c>false</c>。</param>
		/// <param name="bByKeyboard">ユーザーがキーボード操作で編集を終了した場合は<c>true</c>、それ以外は<c>false</c>。</param>
		/// <returns>インライン編集を終了できた場合は<c>true</c>。それ以外は<c>false</c></returns>
		public override bool EndEdit(bool bCancel, bool bByKeyboard)
		{
			// Stays null when no edit is open. Then only the cancel branch can change Text, and
			// OnEditDone is still raised.
			string stNewText = null;

			if (m_Panel != null && this.Control != null)
			{
				// Recorded before the panel is removed, so focus can be handed back to the control
				// only if the editor held it.
				bool bOwnsFocus = m_Panel.ContainsFocus;
				GfxEdControl cntrl = Control;
				Debug.Assert(cntrl != null);

				cntrl.FocusChanged -= OnControlFocusChanged;
				cntrl.Controls.Remove(m_Panel);
				if (bOwnsFocus)
					cntrl.Focus();
				// Read before the editor is disposed below.
				stNewText = InlineEditor.Text;
				if (this.InlineEditor is ISingleLineIECTextEditor3)
					((ISingleLineIECTextEditor3) this.InlineEditor).TextChanged -= EditorTextChanged;
				if (m_Panel.Tag is IDisposable)
					((IDisposable) m_Panel.Tag).Dispose();
				m_Panel = null;
				// Edits ended from the keyboard move selection from this cell to its parent.
				if (bByKeyboard && Selected && this.Parent != null)
				{
					Selected = false;
					this.Parent.Selected = true;
				}

				ICFCText cfcText = (ICFCText)Adapter.Host.ImplementationObject.Find(ItemId);
				// After-edit handlers run only for a commit that changes the text. A veto returns
				// false with the panel already removed, so Text keeps its old value and OnEditDone
				// is not raised.
				if (!bCancel && stNewText != cfcText.Text)
				{
					// notify
					AfterEditCancelEventArgs _e = new AfterEditCancelEventArgs(stNewText);
					OnAfterEdit(_e);
					if (_e.Cancel)
						return false;
				}
			}

			// A cancel of prepared auto text, while the parent CFCEditor has a LastAutoName,
			// resets the text and clears both markers.
			if (bCancel)
            {
				if (Control.Parent is CFCEditor)
				{
					CFCEditor _CFCEditor = Control.Parent as CFCEditor;
					if (_CFCEditor.LastAutoName != string.Empty && m_bAutoTextPrepared)
					{
						Text = "???"; //Konstante auf ??? setzen
						_CFCEditor.LastAutoName = string.Empty;
                        m_bAutoTextPrepared = false;
					}
				}
				
			}
            else if (stNewText != null)
            {
                // Committed text is stored without leading or trailing whitespace.
                Text = stNewText.Trim();
            }
			OnEditDone(EventArgs.Empty);
			return true;
		}

		/// <summary>
		/// セルの編集を開始して、文字列を新しいテキストに置き換えます。
		/// </summary>
		/// <param name="stNewText">（既存のテキストを置き換える）新しいテキスト.</param>
		public override void DoEdit(string stNewText)
		{
			// Replaces the text through a full open-and-commit cycle, so after-edit handlers can
			// still veto it.
			if (!BeginEdit())
				return;
			Debug.Assert(this.InlineEditor != null);
			this.InlineEditor.Text = stNewText;
			EndEdit(false, false);
		}

		#endregion

		#region プロパティ

		/// <summary>
		/// 編集中のテキスト範囲の最初のインデックスを取得します。
		/// </summary>
		/// <value>テキスト範囲の最初のインデックス。編集していない場合は0。</value>
		public override int SelectionStart
        {
			get
            {
				if (InlineEditor != null)
					return InlineEditor.SelectionStart;
				else
					return 0;
			}
		}

        /// <summary>
        /// 編集中の選択文字数を取得します。
        /// </summary>
        /// <value>選択文字数。編集していない場合はテキスト長。</value>
        public override int SelectionLength
        {
			get
            {
				if (InlineEditor != null)
					return InlineEditor.SelectionLength;
				else
					return this.Text.Length;
			}
		}

        #endregion

        #region privates

        /// <summary>
        /// Derived from the panel's Tag, so it is null whenever no edit is open.
        /// </summary>
        private ISingleLineIECTextEditor InlineEditor
        {
            get
            {
                if (m_Panel == null)
                    return null;
                return (m_Panel.Tag as ISingleLineIECTextEditor);
            }
        }

		/// <summary>
		/// With prepared auto text and a pending LastAutoName, any focus change cancels the edit.
		/// Otherwise the edit is committed once this cell is no longer focused.
		/// </summary>
		private void OnControlFocusChanged(object sender, EventArgs e)
		{
			global::PELTELOR.ElreVia.CFCEditor.CFCEditor cfcEditor = Control.Parent as CFCEditor;
			if (this.m_bAutoTextPrepared && cfcEditor != null && !String.IsNullOrEmpty(cfcEditor.LastAutoName))
				this.EndEdit(true, false);	
			else if (!Focused)
				EndEdit(false, false);
		}

		private void OnInlineTextBoxKeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Return)
			{
				// ENTER: closing and move to next cell:
				EndEdit(false, true);
			}
			else if (e.KeyCode == Keys.Escape)
			{
				// ESC: canceling editing:
				EndEdit(true, true);
			}
		}

		private void OnPanelGotFocus(object sender, EventArgs e)
		{
			if (InlineEditor != null)
			{
				InlineEditor.Control.Focus();
            }
		}

		/// <summary>
		/// Opens the input assistant dialog, owned by the button, with the text's categories or an
		/// empty array. A choice replaces and selects the editor text, and focus returns to the
		/// editor either way.
		/// </summary>
		private void OnButtonClick(object sender, EventArgs e)
		{
			ISingleLineIECTextEditor editorEx2 = (sender as Control).Tag as ISingleLineIECTextEditor;
			ICFCText cfcText = (ICFCText)Adapter.Host.ImplementationObject.Find(this.ItemId);

			if (editorEx2 == null || cfcText == null)
				return;

			IInputAssistantService inputAssistantService = APEnvironment.CreateInputAssistantService();
			Debug.Assert(inputAssistantService != null);

			IInputAssistantCategory[] iac = cfcText.InputAssistantCategories;
            if (iac == null)
                iac = new IInputAssistantCategory[0];
			string stSelectedText = inputAssistantService.Invoke(
				iac,
				EmptyInputAssistantArgumentsFormatter.SINGLETON,
				EmptyInputAssistantArgumentsFormatter.SINGLETON,
				EmptyInputAssistantArgumentsFormatter.SINGLETON,
				EmptyInputAssistantArgumentsFormatter.SINGLETON,
				EmptyInputAssistantArgumentsFormatter.SINGLETON,
				Adapter.Host.ProjectHandle,
				Adapter.Host.ObjectGuid,
				sender as IWin32Window);

			if (stSelectedText != null)
			{
				editorEx2.Text = stSelectedText;
				editorEx2.SelectAll();
			}

			editorEx2.Control.Focus();
		}

		/// <summary>
		/// An empty, blank or "." path lists top-level items from the text's categories. Any other
		/// path lists members of that path from the language model. Outputs stay null when nothing
		/// is found, and keywords are never requested.
		/// </summary>
		private void EditorIntelliSenseItemsCallback(string stAccessPath, out Icon[] icons, out string[] texts, out string[] insertionTexts, out string[] descriptions, out bool bIncludeKeywordsIfAppropriate)
		{
            icons = null;
            texts = null;
            descriptions = null;
            bIncludeKeywordsIfAppropriate = false;
            insertionTexts = null;

			if (stAccessPath == null ||
				stAccessPath.Trim().Length == 0 ||
				stAccessPath == ".")
			{
				ICFCText cfcText = (ICFCText)Adapter.Host.ImplementationObject.Find(this.ItemId);
				IInputAssistantCategory[] iac = (cfcText != null ? cfcText.InputAssistantCategories : null);

				IIntelliSenseBuilder isb = APEnvironment.CreateIntelliSenseBuilder();
				isb.Categories = iac;

				LList<IInputAssistantItem> items = new LList<IInputAssistantItem>(isb.GetItems("", Adapter.Host.ProjectHandle, Adapter.Host.ObjectGuid));
				// These two names are removed from the suggestion list.
				items.RemoveAll(p => p.Name == "AND_THEN" || p.Name == "OR_ELSE");
				int iItemCount = items.Count;
				icons = new Icon[iItemCount];
				texts = new string[iItemCount];
				insertionTexts = new string[iItemCount];
				descriptions = new string[iItemCount];
				for (int i = 0; i < iItemCount; i++)
				{
					IInputAssistantItem2 iai = items[i] as IInputAssistantItem2;
					icons[i] = iai.Icon;
					texts[i] = iai.Name;
					// Items with a namespace insert "Namespace.Name" when the namespace option is
					// on or the item has the IEC standard flag, and the bare name otherwise.
					if (!string.IsNullOrEmpty((iai as IInputAssistantItem5)?.Namespace))
					{
						if (SmartCodingOptionsHelper.EnableIntelliSenseWithNamespace || (iai as IInputAssistantItem5).GetFlag(ItemFlags.IecStandard))//!!! std lib dependency
						{
							string fullInsertionText = (iai as IInputAssistantItem5).Namespace + "." + iai.Name;
							insertionTexts[i] = fullInsertionText;
						}
						else
						{
							insertionTexts[i] = iai.Name;
						}

					}
					else
					{
						// Items without a namespace use QualifiedName under the same conditions.
						if (SmartCodingOptionsHelper.EnableIntelliSenseWithNamespace || (iai is IInputAssistantItem5 && ((IInputAssistantItem5)iai).GetFlag(ItemFlags.IecStandard)))//!!! std lib dependency
							insertionTexts[i] = iai.QualifiedName;
						else
							insertionTexts[i] = iai.Name;
					}

					// Null comments become empty strings, so every description slot is filled.
					if (iai.Comment != null)
					{
						descriptions[i] = iai.Comment;
					}
					else
					{
						descriptions[i] = string.Empty;
					}
				}
			}
			else
			{
				bool bIsVarSection;
				// For member lookups, insertionTexts stays null.
				IIdentifierInfo[] ids = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).GetPrecompileContext(Guid.Empty).FindSubelements(Adapter.Host.ObjectGuid, stAccessPath, FindSubelementsFlags.PreDeclarations, out bIsVarSection);
				if (ids != null)
				{
					icons = new Icon[ids.Length];
					texts = new string[ids.Length];
					descriptions = new string[ids.Length];
					for (int i = 0; i < ids.Length; i++)
					{
                        icons[i] = Common.GetIcon(ids[i]);
						texts[i] = ids[i].Name;
						if (ids[i].Comment != null)
						{
							descriptions[i] = ids[i].Comment;
						}
						else
						{
							descriptions[i] = string.Empty;
						}
					}
				}
			}
		}


		/// <summary>
		/// Returns true only for LF and Escape. LF commits as a keyboard end and, for prepared auto
		/// text, raises a text-changed event with the same old and new Text; Escape cancels.
		/// </summary>
		private bool EditorUserInputCallback(char c)
		{
			switch ((Int32) c)
			{
				case 10/*LF*/: EndEdit(false, true);
					if (AutoTextPrepared)
						Adapter.OnTextCellTextChanged(this, new GfxCellTextChangedEventArgs(this, Text, Text));
					return true;
				case 27/*ESCAPE*/: EndEdit(true, true); return true;
			}
			return false;
		}

		private void EditorTextChanged(object sender, EventArgs e)
		{
			// Each change resizes the panel and clears the base class's cached measured rectangle
			// so it is measured again.
			AdaptPanelBounds();
			this._measuredDisplayStringRect = System.Drawing.Rectangle.Empty;
		}

		public override GfxCell GetNeighborCell (GfxDirection direction, bool bAlternative)
		{
			// Relies on the parent being a CFCBasicElementCell; bAlternative is not used.
			return (this.Parent as CFCBasicElementCell).GetNeighborCellOfTextCell (this, direction);
		}

		/// <summary>
		/// Sizes the panel from the editor text, measuring "I" when the text is empty so a line
		/// height is still obtained.
		/// </summary>
		void AdaptPanelBounds()
		{
			if (InlineEditor == null)
				return;
            using (Graphics g = InlineEditor.Control.CreateGraphics())
            {
				Size preferredInlineStringSize =
					g.MeasureString(string.IsNullOrEmpty(InlineEditor.Text) ? "I" : InlineEditor.Text, InlineEditor.Font).ToSize();
				// Width is max(text + button + 6 zoomed pixels, 24), plus 24 when empty or 10
				// otherwise. For example, text 40 and button 25 at zoom 1 give 65+10=75; height
				// gets 5 more.
				preferredInlineStringSize.Width = Math.Max(preferredInlineStringSize.Width + m_nButtonSize + (int)(6 * Control.ZoomFactor), 24 /* minimal width*/) + ((string.IsNullOrEmpty(InlineEditor.Text)) ? 24 : 10);
				preferredInlineStringSize.Height += 5;

				Point panelLocation = Control.PointToControl(AbsoluteLocation);
				Rectangle textCellBounds = Control.RectangleToControl(AbsoluteBounds);

                // Connection marks widen the panel to fit the new-line hint plus 32 and keep the
                // left edge at the cell. Otherwise a cell wider than the panel centres it: cell
                // left 10, width 120, panel 80 gives X=30.
                if (Parent is CFCSourceConnectionMarkCell || Parent is CFCSinkConnectionMarkCell)
                {
                    preferredInlineStringSize.Width = Math.Max(preferredInlineStringSize.Width, g.MeasureString(Strings.PressCtrlEnterForANewLine, InlineEditor.Font).ToSize().Width) + 32;
                }
                else if (textCellBounds.Width > preferredInlineStringSize.Width)
                {
                    panelLocation.X = textCellBounds.Left + ((textCellBounds.Width / 2) - (preferredInlineStringSize.Width / 2));
                }
                m_Panel.Bounds = new Rectangle(panelLocation, preferredInlineStringSize);
            }
		}

		/// <summary>
		/// このセルの文字列が特別な文字列かどうか。
		/// </summary>
		public bool AutoTextPrepared
		{
			// Part of ICFCSynEdTextCell. Setting it changes select-all, cancel and focus-loss
			// behaviour during inline editing.
			get { return m_bAutoTextPrepared; }
			set { m_bAutoTextPrepared = value; }
		}

		#endregion

	}
}
