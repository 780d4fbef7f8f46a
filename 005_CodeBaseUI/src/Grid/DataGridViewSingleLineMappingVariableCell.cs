/*
 * Text cell edited through MappingVariableEditingControl; the control's Value is loaded from the
 * initial formatted value after the base setup.
 */
using System;
using System.Windows.Forms;
using CodeBase.Mappings;

namespace CodeBaseUI.Grid
{
	public class DataGridViewSingleLineMappingVariableCell : DataGridViewTextBoxCell
	{
		public override Type EditType
		{
			get
			{
				return typeof(MappingVariableEditingControl);
			}
		}

		public override void InitializeEditingControl(
		  int rowIndex,
		  object initialFormattedValue,
		  DataGridViewCellStyle dataGridViewCellStyle)
		{
			base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);
			var control = this.DataGridView.EditingControl as MappingVariableEditingControl;
			if (control != null)
			{
				// Null becomes an empty string, but a non-string value passes through the cast as
				// null.
				if (initialFormattedValue == null)
				{
					control.Value = string.Empty;
				}
				else
				{
					control.Value = initialFormattedValue as string;
				}
			}
		}
	}
}
