// Stands in for the host framework's GenericCellTreeTableViewEditor: the editor of generic cell values; the stand-in edits no cell in place.
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.Controls
{
	public class GenericCellTreeTableViewEditor : ITreeTableViewEditor
	{
		public static readonly GenericCellTreeTableViewEditor Silent = new GenericCellTreeTableViewEditor();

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
