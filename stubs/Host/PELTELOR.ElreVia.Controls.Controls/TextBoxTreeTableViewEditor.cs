// Stands in for the host framework's TextBoxTreeTableViewEditor: the cell editor that edits a value as text.
using System;

namespace PELTELOR.ElreVia.Controls.Controls
{
	public class TextBoxTreeTableViewEditor : ITreeTableViewEditor
	{
		public static readonly TextBoxTreeTableViewEditor TextBox = new TextBoxTreeTableViewEditor();
	}
}
