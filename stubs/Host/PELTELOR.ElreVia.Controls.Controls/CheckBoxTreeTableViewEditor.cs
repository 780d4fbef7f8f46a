// Stands in for the host framework's CheckBoxTreeTableViewEditor: the cell editor that toggles a bool value.
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.Controls
{
	public class CheckBoxTreeTableViewEditor : ITreeTableViewEditor
	{
		public static readonly CheckBoxTreeTableViewEditor CheckBox = new CheckBoxTreeTableViewEditor();

		/// <summary>
		/// A bool cell is toggled at once (the edit completes as it begins); a cell of another value begins no edit.
		/// </summary>
		public Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
		{
			object value = node.CellValues[nColumnIndex];
			if (!(value is bool))
				return null;
			bEditComplete = true;
			return new System.Windows.Forms.CheckBox { Checked = !(bool)value };
		}

		public object AcceptEdit(TreeTableViewNode node, Control control)
		{
			return ((System.Windows.Forms.CheckBox)control).Checked;
		}

		public virtual bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
		{
			return true;
		}
	}
}
