// Stands in for the host framework's TableCellMatrix: the rows of cells of a TableView.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Controls.Controls
{
	public class TableCellMatrix
	{
		private readonly List<Dictionary<int, TableCell>> _rows = new List<Dictionary<int, TableCell>>();

		public int RowCount
		{
			get { return _rows.Count; }
		}

		public int AddRow()
		{
			_rows.Add(new Dictionary<int, TableCell>());
			return _rows.Count - 1;
		}

		public void RemoveRow(int nRow)
		{
			_rows.RemoveAt(nRow);
		}

		public TableCell this[int nRow, int nColumn]
		{
			get
			{
				TableCell cell;
				_rows[nRow].TryGetValue(nColumn, out cell);
				return cell;
			}
			set { _rows[nRow][nColumn] = value; }
		}
	}
}
