// Stands in for the host framework's TableView: a table of cells under column headers; it holds what is set on it.
using System.Collections.Generic;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.Controls
{
	public class TableView : UserControl
	{
		private readonly List<TableColumnHeader> _columns = new List<TableColumnHeader>();
		private readonly TableCellMatrix _cells = new TableCellMatrix();

		public IList<TableColumnHeader> Columns
		{
			get { return _columns; }
		}

		public TableCellMatrix Cells
		{
			get { return _cells; }
		}

		public int[] SelectedRows { get; set; }
	}
}
