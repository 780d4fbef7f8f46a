// Stands in for the host framework's CheckBoxTreeTableViewEditor: the cell editor that toggles a bool value.
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.Controls
{
	public class CheckBoxTreeTableViewEditor : ITreeTableViewEditor
	{
		public static readonly CheckBoxTreeTableViewEditor CheckBox = new CheckBoxTreeTableViewEditor();

		/// <summary>
		/// The stand-in edits no such cell in place: no edit begins.
		/// </summary>
		public Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
		{
			return null;
		}

		public object AcceptEdit(TreeTableViewNode node, Control control)
		{
			return null;
		}

		public virtual bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
		{
			return true;
		}
	}
}
