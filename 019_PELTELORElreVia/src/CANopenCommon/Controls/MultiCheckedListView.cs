/*
 * A ListView that paints its own rows. OnPaint clears the clip area, then calls RedrawItem for
 * each row near it; RedrawItem shades rows by master-item count, draws the selection, per-column
 * text with brushes and fonts from ExtendedListViewItemBase, and a checkbox for master items.
 * Checking is driven by left clicks in the 16-pixel checkbox strip, and by the space key, which
 * fakes such a click. Each toggle goes through OnItemCheck, so disabled indices keep their state.
 * ReadOnly, Enabled and the disabled-index list both grey out the checkbox and block toggling.
 * AdjustColumnWidths sizes columns from their contents and spreads leftover width.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.ControlsContrib.Common;

namespace PELTELOR.ElreVia.CANopenCommon.Controls
{
    public class MultiCheckedListView : ListView
    {
        #region fields and constructor
        /// <summary>
        /// Boxed int row indices whose check state is frozen; SetIndexDisabledState checks Contains
        /// first, so an index is stored at most once.
        /// </summary>
        private readonly ArrayList _disabledIndices = new ArrayList();
        /// <summary>
        /// When true, clicks and double clicks are ignored and every checkbox is drawn inactive.
        /// </summary>
        private bool _bReadOnly = false;
        /// <summary>
        /// Row selected at the last strip click that passed the guards in OnMouseClick; -1 until
        /// then. Without CheckOnClick a row toggles only when its strip is clicked while it is
        /// already this row.
        /// </summary>
        private int _prevSelectedIndex = -1;
        public MultiCheckedListView()
            :base()
		{
			// OwnerDraw stays off, so rows are not drawn through DrawItem events; the UserPaint
			// style lets OnPaint draw them through RedrawItem, with AllPaintingInWmPaint and
			// DoubleBuffer reducing flicker.
			this.OwnerDraw = false;
			this.DrawColumnHeader += new DrawListViewColumnHeaderEventHandler(this_DrawColumnHeader);
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.DoubleBuffer, true);
            this.SetStyle(ControlStyles.UserPaint, true);
		}
        #endregion

		#region read-only
        public bool ReadOnly 
		{
			get
			{
				return _bReadOnly;
			}
			set
			{
				// Invalidate(true) also repaints child controls, so checkboxes switch between
				// active and inactive look at once; setting the same value causes no repaint.
				if (value != this._bReadOnly)
					this.Invalidate(true);
				this._bReadOnly = value;
			}            
		}
		#endregion

        #region private methods
        private void this_DrawColumnHeader(object sender, System.Windows.Forms.DrawListViewColumnHeaderEventArgs e)
        {
            e.DrawDefault = true;
        }

        /// <summary>
        /// Raises the KeyDown event
        /// </summary>
        /// <param name="e"></param>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // space is pressed
            if (e.KeyValue == 32)
            {
                // Fakes a left click at X=0, inside the 16-pixel checkbox strip, so space toggles
                // the selected row exactly as a checkbox click would, with the same read-only and
                // disabled checks.
                MouseEventArgs arg1 = new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0);
                this.OnMouseClick(arg1);
            }
            // up arrow is pressed
            if (e.KeyValue == 38)
            {
                // Invalidates the whole client area so every row, including the one losing the
                // selection, is redrawn.
                this.Invalidate(this.ClientRectangle);
            }
            base.OnKeyDown(e);
        }
        #endregion

		#region public methods
		public int[] GetDisabledIndices()
		{
			// Unboxes the stored indices into an int array, in the order SetIndexDisabledState
			// added them.
			return (int[])this._disabledIndices.ToArray(typeof(int));
		}
		public bool GetIndexDisabledState(int index)
		{
			return this._disabledIndices.Contains(index);
		}
		/// <summary>
		/// Adding an index already present is skipped, and ArrayList.Remove is a no-op for an
		/// absent index. The repaint makes the checkbox show its new Inactive state at once.
		/// </summary>
		public void SetIndexDisabledState(int index, bool isDisabled)
		{
			if (isDisabled) 
        	{
                if (!this._disabledIndices.Contains(index))
                    this._disabledIndices.Add(index);				
			}
			else 
            {
				this._disabledIndices.Remove(index);
			}
			this.Invalidate(this.ClientRectangle);
		}
        #endregion

        #region public properties
        /// <summary>
        /// When false, a row must already be the last clicked row before a checkbox click toggles
        /// it; when true the first click toggles.
        /// </summary>
        public bool CheckOnClick { get; set; }
		#endregion

		#region overridden methods
		protected override void OnItemCheck(ItemCheckEventArgs ice)
		{
			// For a disabled index the proposed value is set back to the current one and the base
			// handler, which raises ItemCheck, is skipped, so listeners never see the attempt.
			if (this._disabledIndices.Contains(ice.Index)) 
            {
				ice.NewValue = ice.CurrentValue;
			}
			else 
            {
				base.OnItemCheck(ice);
			}
			this.Invalidate(this.ClientRectangle);
		}

        /// <summary>
        /// provides private override for click event and checks the checkbox status
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseClick(MouseEventArgs e)
        {
            // Invalidated before the guards so selection changes repaint even when nothing
            // toggles.
            this.Invalidate(this.ClientRectangle);

            // Only a left click within the first 16 pixels, the strip RedrawItem draws the
            // checkbox in, on an editable, enabled list with a selection can toggle.
            if (this._bReadOnly || !this.Enabled || e.Button != System.Windows.Forms.MouseButtons.Left || this.SelectedIndices.Count <= 0 || e.X >= 16)
                return;

            // The first selected index is used rather than a hit test at e.Y.
            int selectedIndex = this.SelectedIndices[0];
            // Example with CheckOnClick false: a first click on row 3's strip only stores 3; a
            // second click on row 3 toggles it; a click on row 5 then only stores 5.
            if (this.CheckOnClick || this._prevSelectedIndex == selectedIndex)
            {
                ExtendedListViewItem Item = this.Items[selectedIndex] as ExtendedListViewItem;
                // Child items and plain ListViewItems fail the cast and read-only master items are
                // skipped, so only editable ExtendedListViewItem rows toggle.
                if (Item != null && !Item.ReadOnly)
                {
                    CheckState curState = (Item.Checked) ? CheckState.Checked : CheckState.Unchecked;
                    CheckState newState = (curState == CheckState.Checked) ? CheckState.Unchecked : CheckState.Checked;
                    ItemCheckEventArgs Args = new ItemCheckEventArgs(selectedIndex, newState, curState);
                    OnItemCheck(Args);
                    // Applying Args.NewValue rather than newState is what lets OnItemCheck's
                    // disabled-index veto keep the box unchanged.
                    Item.Checked = Args.NewValue == CheckState.Checked;
                }
            }
            this._prevSelectedIndex = selectedIndex;
        }

        /// <summary>
        /// provides private override for click event
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            if (this._bReadOnly || !this.Enabled) 
                return;

            // Double clicks in the checkbox strip or with other buttons are swallowed: base is not
            // called, so no MouseDoubleClick or DoubleClick event is raised.
            if (e.Button == System.Windows.Forms.MouseButtons.Left && e.X > 16)
            {
                base.OnMouseDoubleClick(e);            
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // repaint background - need to to this because we've got custom background/foreground colors for row overlines
            if (this.TopItem != null)
            {
                using (Brush backColor = new SolidBrush(this.BackColor))
                    e.Graphics.FillRectangle(backColor, e.ClipRectangle);

                // Converts the clip top into rows using the top item's height. Example: clip Y 40
                // and row height 20 give 2; with TopItem.Index 5 the start row is 2 + 5 - 2 = 5,
                // clamped to 0 below.
                int linesPerScreen = e.ClipRectangle.Y / this.TopItem.Bounds.Height;
                int topLinePos = (linesPerScreen + this.TopItem.Index) - 2;
                if (topLinePos < 0) topLinePos = 0;

                // Rows the clip height covers plus one; the loop runs i from 0 to this value
                // inclusive, so clip height 100 and row height 20 give 6 and up to 7 rows,
                // stopping at the item count.
                int numVisibleItems = e.ClipRectangle.Height / this.TopItem.Bounds.Height + 1;
                for (int i = 0; i <= numVisibleItems && topLinePos + i < this.Items.Count; i++)
                {
                    ListViewItem Item = this.Items[topLinePos + i];
                    ListViewItemStates Itemstate = 0;

                    if (Item.Selected)
                        Itemstate |= ListViewItemStates.Selected;

                    if (Item.Checked)
                        Itemstate |= ListViewItemStates.Checked;

                    DrawListViewItemEventArgs args = new DrawListViewItemEventArgs(e.Graphics, Item, Item.Bounds, Item.Index, Itemstate);
                    RedrawItem(Item, args);
                }
            }

            // redraw ListView
            base.OnPaint(e);

            // redraw grid lines
            if (this.GridLines && this.Columns.Count > 0)
            {
                // A vertical line is drawn at each column's right edge over the clip height:
                // widths 80 and 120 put lines at x 79 and 199.
                int left = 0;
                for (int i = 0; i < this.Columns.Count; i++)
                {
                    int width = this.Columns[i].Width;
                    Rectangle cellArea = new Rectangle(left, e.ClipRectangle.Y, width - 1,  e.ClipRectangle.Height);
                    using (Pen pen = new Pen(SystemBrushes.Control))
                    {
                        e.Graphics.DrawLine(pen, cellArea.Right, cellArea.Top, cellArea.Right, cellArea.Bottom);
                        left += width;
                    }
                }
            }
        }
        #endregion

        #region re-drawing of Items
        /// <summary>
        /// Paints one row from e.Bounds and e.State: background shade, selection fill and outline,
        /// each subitem's text left to right, then the checkbox and focus rectangle.
        /// </summary>
        private void RedrawItem(object sender, DrawListViewItemEventArgs e)
        {
            ListViewItem Item = e.Item;
            bool bAlternateColor = false;

            Rectangle itemRect = new Rectangle(e.Bounds.Left, e.Bounds.Top, e.Bounds.Width, e.Bounds.Height);

            // calculate color backround color of this item considering if it is an alternate row
            for (int i = 0; i <= Item.Index; i++)
                if (this.Items[i] is ExtendedListViewItem)
                    bAlternateColor = !bAlternateColor;

            // clear background of items that are not visited by redraw MouseEvent of the listview because they are not visible
            if (this.BackColor == SystemColors.Window)
            {
                // Shading applies only when BackColor is the system window colour. The loop above
                // flips the flag at each master item up to this row, so children share their
                // master's shade: for master, child, master, rows 0 and 1 get Window and row 2
                // gets Control.
                if (bAlternateColor)
                    e.Graphics.FillRectangle(SystemBrushes.Window, itemRect);
                else
                    e.Graphics.FillRectangle(SystemBrushes.Control, itemRect);
            }

            Rectangle checkRect = new Rectangle(e.Bounds.Left, e.Bounds.Top, 15, 15);
            // A 15x15 box shrunk by one pixel per side gives a 13x13 checkbox one pixel in; its
            // right edge, Left + 14, starts the selection area.
            checkRect.Inflate(-1, -1);

            Rectangle selectRect = new Rectangle(checkRect.Right, e.Bounds.Top, (e.Bounds.Width - checkRect.Width - 2), e.Bounds.Height);

            if ((e.State & ListViewItemStates.Selected) != 0)
            {
                // Fill colour is computed by ColorHelper from the highlight and window colours
                // with the factor 70.
                using (SolidBrush selectedBackGround = new SolidBrush(ColorHelper.CalculateColor(SystemColors.Highlight, SystemColors.Window, 70)))
                {
                    e.Graphics.FillRectangle(selectedBackGround, selectRect);
                }

                using (Pen pen = new Pen(Color.Transparent, 0.0F))
                {
                    // Only the focused selected row gets a visible highlight outline; other
                    // selected rows are traced with a transparent pen.
                    e.Graphics.DrawRectangle((!e.Item.Focused) ? pen : SystemPens.Highlight,
                    selectRect.X, selectRect.Y, selectRect.Width - 1, selectRect.Height - 1);
                }
            }
            
            using (Brush disabledBackGround = new SolidBrush(SystemColors.ControlDarkDark))
            {
                Brush defaultForeGround = SystemBrushes.ControlText;

                // draw item text
                int iLeft = selectRect.X;
                // iRight holds the row's top and is the Y of every text rectangle in the row.
                int iRight = selectRect.Y;

                // cache for fonts
                var fonts = new Dictionary<FontStyle, Font>();
                // Bold is always created because master items without a custom style use it. Every
                // font in this cache is disposed after the text loop; this.Font is never added, so
                // the control's own font is not disposed.
                fonts.Add(FontStyle.Bold, new Font(this.Font.FontFamily, this.Font.Size, FontStyle.Bold));
                
                // get text differently depending on type of ListViewItem
                for (int i = 0; i < Item.SubItems.Count; i++)
                {
                    Font font = null;
                    Brush textBrush = null;

                    // try get custom settings from item
                    if (Item is ExtendedListViewItemBase)
                    {
                        textBrush = (Item as ExtendedListViewItemBase).GetCustomTextBrush(i);

                        FontStyle fontstyle;
                        if ((Item as ExtendedListViewItemBase).GetCustomFontStyle(i, out fontstyle))
                        {
                            // Fonts are shared per style within one row, so a repeated style
                            // creates only one Font.
                            if (!fonts.TryGetValue(fontstyle, out font))
                            {
                                font = new Font(this.Font.FontFamily, this.Font.Size, fontstyle);
                                fonts.Add(fontstyle, font);
                            }
                        }
                    }
                    if (textBrush == null)
                        textBrush = defaultForeGround;
                    if (font == null)
                    {
                        if (Item is ExtendedListViewItem)
                            font = fonts[FontStyle.Bold];
                        else
                            font = this.Font;
                    }

                    // get width of column
                    int iWidth;
                    try
                    {
                        iWidth = Columns[i].Width;
                        // Column 0 loses 16 pixels for the checkbox strip, matching the click
                        // area.
                        if (i == 0) iWidth -= 16;    // checkbox
                    }
                    catch
                    {
                        // When the item has more subitems than there are columns, the indexer
                        // throws and a width of 100 is assumed.
                        iWidth = 100;
                    }

                    // Text is clipped to the column width minus one pixel and to one control-font
                    // line, offset one pixel right.
                    Rectangle rcText = new Rectangle(iLeft + 1, iRight, iWidth - 1, this.Font.Height);

                    string strText = Item.SubItems[i].Text;

                    e.Graphics.DrawString(strText, font, textBrush, rcText);

                    iLeft += iWidth;
                }

                // dispose cached fonts
                foreach (var font in fonts.Values)
                    font.Dispose();
                fonts.Clear();

                // draw checkbox
                ButtonState state = ButtonState.Flat;

                // if top level item, draw checkbox
                if (Item is ExtendedListViewItem && ((Item as ExtendedListViewItem).ReadOnly))
                    state |= ButtonState.Inactive;
                // The checkbox is inactive when the item is read-only, the list is read-only or
                // disabled, or its index is disabled; these are the same conditions that block
                // toggling.
                if (this._bReadOnly || !this.Enabled || this._disabledIndices.Contains(e.Item.Index))
                    state |= ButtonState.Inactive;
                
                if (Item.Checked)
                    state |= ButtonState.Checked;

                // do not draw checkbox on child Items
                if (Item is ExtendedListViewItem)
                    ControlPaint.DrawCheckBox(e.Graphics, checkRect, state);

                // draw focus rectangle
                if ((e.State & ListViewItemStates.Focused) != 0)
                    ControlPaint.DrawFocusRectangle(e.Graphics, selectRect);
            }
        }
        #endregion

        /// <summary>
        /// BeginUpdate with EndUpdate in finally suppresses redraws even on the early return or an
        /// exception; exceptions are swallowed, leaving columns partly resized.
        /// </summary>
        public void AdjustColumnWidths()
        {
            this.BeginUpdate();

            try
            {
                int totalColumnWidth = 0;
                int maxColumnHeaderWidth = 0;

                // resize every column to size of longest string
                for (int i = 0; i < this.Columns.Count; i++)
                {
                    // calculate with of column header
                    int currentWidth = TextRenderer.MeasureText(this.Columns[i].Text, this.Font).Width + this.Margin.Left + this.Margin.Right;
                    // Ends as the widest header text plus margins over all columns; the second
                    // loop never shrinks a column below it.
                    if (currentWidth > maxColumnHeaderWidth) maxColumnHeaderWidth = currentWidth;

                    // calculate width of text in column
                    currentWidth = MeasureColumn(i, currentWidth);

                    // Adds 30%, truncated: 100 becomes 130.
                    this.Columns[i].Width = currentWidth + (int)(currentWidth * 0.3);

                    totalColumnWidth += this.Columns[i].Width;
                }

                // calc amount of space we can stretch the columns by
                int stretchWidth = this.ClientSize.Width - totalColumnWidth - this.Columns.Count;
                // A negative gap shrinks columns instead of stretching them.
                if (stretchWidth == 0) return;

                // resize columns according to their size
                for (int i = 0; i < this.Columns.Count; i++)
                {
                    // Example: client width 500 and three columns totalling 390 give a gap of 500
                    // - 390 - 3 = 107; a 130-pixel column gets (int)(107 * 130 / 390) = 35.
                    int stretchOf = (int)(stretchWidth * ((double)this.Columns[i].Width / (double)totalColumnWidth));
                    // The change applies only if the new width reaches the widest header width; a
                    // column that would still fall short is left as is.
                    if (this.Columns[i].Width + stretchOf >= maxColumnHeaderWidth)
                        this.Columns[i].Width += stretchOf;
                }
            }
            catch
            {
                // gracefully die
            }
            finally
            {
                this.EndUpdate();
            }
        }

        /// <summary>
        /// run over all cells of the column and return the max value width
        /// </summary>
        /// <param name="iColumn"></param>
        private int MeasureColumn(int iColumn, int iTextWidth)
        {
            // Starts from the given width, so the result is never below the header width; rows
            // with no subitem at iColumn count as zero.
            for (int i = 0; i < this.Items.Count; i++)
            {
                int iCurrentWidth = 0;
                if (this.Items[i].SubItems.Count > iColumn)
                {
                    // draw the text in the columns
                    iCurrentWidth = TextRenderer.MeasureText(this.Items[i].SubItems[iColumn].Text, this.Font).Width;
                }

                if (iCurrentWidth > iTextWidth) iTextWidth = iCurrentWidth;
            }

            return iTextWidth;
        }
    }

    /// <summary>
    /// Base for rows that may override brush and font style per column; the defaults, null and
    /// false, make RedrawItem use ControlText and the bold or control font.
    /// </summary>
    public class ExtendedListViewItemBase : ListViewItem
    {
        /// <summary>
        /// OnMouseClick and RedrawItem honour this only for ExtendedListViewItem rows.
        /// </summary>
        public virtual bool ReadOnly { get; set; }

        public virtual Brush GetCustomTextBrush(int iColumn)
        {
            return null;
        }

        public virtual bool GetCustomFontStyle(int iColumn, out FontStyle fontstyle)
        {
            fontstyle = FontStyle.Regular;
            return false;
        }
    }

    // master listview item with bold font
    public class ExtendedListViewItem : ExtendedListViewItemBase
    { }

    // child items for master items
    public class ExtendedListViewChildItem : ExtendedListViewItemBase
    { }
}
