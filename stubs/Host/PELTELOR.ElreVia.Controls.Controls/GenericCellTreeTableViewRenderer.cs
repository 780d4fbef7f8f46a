// Stands in for the host framework's GenericCellTreeTableViewRenderer: it draws a generic cell value (a range or a fixed choice) as its text.
namespace PELTELOR.ElreVia.Controls.Controls
{
	public class GenericCellTreeTableViewRenderer : LabelTreeTableViewRenderer
	{
		public static readonly GenericCellTreeTableViewRenderer Generic = new GenericCellTreeTableViewRenderer();
	}
}
