// Stands in for the host framework's GenericCellTreeTableViewEditor: the editor of generic cell values; the stand-in edits no cell in place.
namespace PELTELOR.ElreVia.Controls.Controls
{
	public class GenericCellTreeTableViewEditor : ITreeTableViewEditor
	{
		public static readonly GenericCellTreeTableViewEditor Silent = new GenericCellTreeTableViewEditor();
	}
}
