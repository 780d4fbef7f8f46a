// Stands in for the host framework's IconTextBoxTreeTableViewEditor: the cell editor that edits the label of an icon cell as text.
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.Controls
{
	public class IconTextBoxTreeTableViewEditor : ITreeTableViewEditor
	{
		public static readonly IconTextBoxTreeTableViewEditor TextBox = new IconTextBoxTreeTableViewEditor();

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

		public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
		{
			return false;
		}
	}
}
