// Stands in for the host framework's IconTextBoxTreeTableViewEditor: the cell editor that edits the label of an icon cell as text.

namespace PELTELOR.ElreVia.Controls.Controls
{
	public class IconTextBoxTreeTableViewEditor : ITreeTableViewEditor
	{
		public static readonly IconTextBoxTreeTableViewEditor TextBox = new IconTextBoxTreeTableViewEditor();
	}
}
