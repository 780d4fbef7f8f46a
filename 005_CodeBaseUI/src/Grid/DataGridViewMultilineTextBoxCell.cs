/*
 * A grid cell that shows a drawn image and a formatted line count instead of its text, and edits
 * in a docked, scrolling text box that is capped at the owning column's MaxLines.
 * InitializeEditingControl hooks the key and text handlers onto the grid's shared editing text box
 * and raises the row's minimum height. DetachEditingControl unhooks those handlers, and OnLeave
 * lowers the minimum height again. While the user edits, OnTextChanged compares each line count
 * with _previousCount, which is reset at the start of every edit. Clicking the image area starts
 * editing directly.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using UtilityStorage;

namespace CodeBaseUI.Grid
{
	public class DataGridViewMultilineTextBoxCell : DataGridViewTextBoxCell
	{
		#region Constants

		/// <summary>
		/// Minimum row height while the cell is being edited; OnLeave sets it back to
		/// DeviceDataGrid.CellHeight.
		/// </summary>
		private const int MultilineCellHeight = 60;

		private const int ImageSize = 9;

		/// <summary>
		/// The image sits ImageMargin pixels in from the cell's top-left corner, so its clickable
		/// area runs from 5 to 14 pixels on both axes.
		/// </summary>
		private const int ImageMargin = 5;

		#endregion

		#region Fields

		/// <summary>
		/// A value of -1 means no baseline yet, so the first TextChanged of an edit takes its own
		/// line count as the baseline.
		/// </summary>
		private int _previousCount = -1;

		#endregion

		public override void InitializeEditingControl(
		  int rowIndex,
		  object initialFormattedValue,
		  DataGridViewCellStyle dataGridViewCellStyle)
		{
			var textbox = this.DataGridView.EditingControl as TextBox;
			textbox.ScrollBars = ScrollBars.Both;
			textbox.Dock = DockStyle.Fill;
			// Removing before adding keeps one subscription even though the grid reuses the same
			// editing control for every edit.
			textbox.KeyDown -= OnKeyDown;
			textbox.KeyDown += OnKeyDown;
			textbox.TextChanged -= OnTextChanged;
			textbox.TextChanged += OnTextChanged;
			// Clears the count left over from an earlier edit of this cell.
			_previousCount = -1;
			this.DataGridView.Rows[rowIndex].MinimumHeight = MultilineCellHeight;
			base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);
		}

		public override void DetachEditingControl()
		{
			var textbox = this.DataGridView.EditingControl as TextBox;
			if (textbox != null)
			{
				textbox.KeyDown -= OnKeyDown;
				textbox.TextChanged -= OnTextChanged;
			}
			base.DetachEditingControl();
		}

		protected override void OnMouseClick(DataGridViewCellMouseEventArgs e)
		{
			// Coordinates are relative to the cell, so a click at (7, 12) falls in 5..14 on both
			// axes and opens the editor instead of doing the normal click.
			bool xAxis = e.X >= ImageMargin && e.X <= ImageMargin + ImageSize;
			bool yAxis = e.Y >= ImageMargin && e.Y <= ImageMargin + ImageSize;
			if (xAxis && yAxis)
			{
				this.DataGridView.BeginEdit(true);
				return;
			}
			base.OnMouseClick(e);
		}

		protected override void OnLeave(int rowIndex, bool throughMouseClick)
		{
			this.DataGridView.Rows[rowIndex].MinimumHeight = DeviceDataGrid.CellHeight;
			base.OnLeave(rowIndex, throughMouseClick);
		}

		protected override void Paint(
		  Graphics graphics,
		  Rectangle clipBounds,
		  Rectangle cellBounds,
		  int rowIndex,
		  DataGridViewElementStates cellState,
		  object value,
		  object formattedValue,
		  string errorText,
		  DataGridViewCellStyle cellStyle,
		  DataGridViewAdvancedBorderStyle advancedBorderStyle,
		  DataGridViewPaintParts paintParts)
		{
			string formattedString = formattedValue as string;

			int linesCount = 0;
			if (!string.IsNullOrEmpty(formattedString))
			{
				// "a\nb" gives 2; null or empty text gives 0.
				linesCount = formattedString.Split('\n').Length;
			}

			// Passing null for value and formattedValue lets the base paint the background and
			// borders without drawing the raw text.
			base.Paint(
			  graphics,
			  clipBounds,
			  cellBounds,
			  rowIndex,
			  cellState,
			  null,
			  null,
			  errorText,
			  cellStyle,
			  advancedBorderStyle,
			  paintParts);

			graphics.DrawImage(
			  Icons.MultilineTextBoxCell_Closed,
			  cellBounds.X + ImageMargin,
			  cellBounds.Y + ImageMargin);

			// The text rectangle starts 2 pixels right of the image and 2 pixels above the image's
			// top edge.
			cellBounds.X += ImageSize + ImageMargin + 2;
			cellBounds.Y += ImageMargin - 2;

			graphics.DrawString(
			  string.Format(CultureInfo.InvariantCulture, Strings.MultilineTextBoxCell_Item, linesCount),
			  this.DataGridView.Font,
			  Brushes.Black,
			  cellBounds);

			// Every repaint sets the row height back to DeviceDataGrid.CellHeight.
			this.DataGridView.Rows[rowIndex].Height = DeviceDataGrid.CellHeight;
		}

		private void OnKeyDown(object sender, KeyEventArgs e)
		{
			var textBox = sender as TextBox;
			var column = this.OwningColumn as DataGridViewMultilineTextBoxColumn;

			// Only Shift+Enter is blocked, and only once the text already has MaxLines lines or
			// more.
			if (textBox.Lines.Length >= column.MaxLines && e.KeyCode == Keys.Return && e.Shift)
			{
				e.SuppressKeyPress = true;
			}
		}

		private void OnTextChanged(object sender, EventArgs e)
		{
			var textBox = sender as TextBox;
			var column = this.OwningColumn as DataGridViewMultilineTextBoxColumn;

			int maxCount = column.MaxLines;
			int actualCount = textBox.Lines.Length;

			if (_previousCount == -1)
			{
				_previousCount = actualCount;
			}

			// Text is rejected only when it is over the limit and has grown. With MaxLines 3 and a
			// baseline of 3, a paste that makes 5 lines is undone. If the text already has 5
			// lines, deleting down to 4 is kept.
			if (actualCount > maxCount && actualCount > _previousCount)
			{
				textBox.Undo();
				// Emptying the undo buffer stops a later undo from bringing back the rejected
				// change.
				textBox.ClearUndo();
				actualCount = textBox.Lines.Length;
				AP.Deps.Engine.MessageService.Warning(string.Format(CultureInfo.CurrentCulture, Strings.MultilineTextBoxCell_MaximumElementsWarning, maxCount));
			}

			_previousCount = actualCount;
		}
	}
}
