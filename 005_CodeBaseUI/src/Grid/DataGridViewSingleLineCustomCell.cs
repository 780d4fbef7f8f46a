/*
 * Text cell edited through GenericVariableEditingControl, which re-raises that control's button
 * clicks as this cell's ButtonClick event with the cell as sender, so subscribers see the cell and
 * not the shared editing control.
 */
using System;
using System.Windows.Forms;
using CodeBase.Mappings;

namespace CodeBaseUI.Grid
{
	public class DataGridViewSingleLineCustomCell : DataGridViewTextBoxCell
	{
		/// <summary>
		/// Keeps the exact delegate that was added, so that same delegate can be removed later.
		/// </summary>
		private EventHandler _editingControlButtonHandler;

		public event EventHandler ButtonClick;

		public override Type EditType
		{
			get
			{
				return typeof(GenericVariableEditingControl);
			}
		}

		public override void InitializeEditingControl(
		  int rowIndex,
		  object initialFormattedValue,
		  DataGridViewCellStyle dataGridViewCellStyle)
		{
			base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);
			GenericVariableEditingControl editingControl = this.DataGridView.EditingControl as GenericVariableEditingControl;
			if (editingControl == null) return;

			// Drops the handler from an earlier edit before adding a new one, so one click raises
			// ButtonClick once.
			if (this._editingControlButtonHandler != null)
			{
				editingControl.OnButtonClickHandler -= this._editingControlButtonHandler;
			}
			this._editingControlButtonHandler = (sender, args) => this.ButtonClick?.Invoke(this, args);
			editingControl.OnButtonClickHandler += this._editingControlButtonHandler;
			// A null or non-string value shows as an empty string.
			editingControl.Value = initialFormattedValue as string ?? string.Empty;
		}

		public override void DetachEditingControl()
		{
			GenericVariableEditingControl editingControl = this.DataGridView?.EditingControl as GenericVariableEditingControl;
			if (editingControl != null && this._editingControlButtonHandler != null)
			{
				editingControl.OnButtonClickHandler -= this._editingControlButtonHandler;
				// Cleared so the next InitializeEditingControl does not try to remove a handler
				// that is already gone.
				this._editingControlButtonHandler = null;
			}
			base.DetachEditingControl();
		}
	}
}
