// Stands in for the host framework's CheckBoxTreeTableViewEditor: the cell editor that toggles a bool value.
using System;

namespace PELTELOR.ElreVia.Controls.Controls
{
	public class CheckBoxTreeTableViewEditor : ITreeTableViewEditor
	{
		public static readonly CheckBoxTreeTableViewEditor CheckBox = new CheckBoxTreeTableViewEditor();

		public virtual bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
		{
			return true;
		}
	}
}
