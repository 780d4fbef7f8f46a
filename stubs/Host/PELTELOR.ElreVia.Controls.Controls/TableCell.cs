// Stands in for the host framework's TableCell: one cell of a TableView.
namespace PELTELOR.ElreVia.Controls.Controls
{
	public class TableCell
	{
		public object Value { get; set; }

		public object Tag { get; set; }
	}
}
