// Stands in for the host framework's ITreeTableModel.
using System;

namespace PELTELOR.ElreVia.Controls.Controls
{
	public interface ITreeTableModel
	{
		/// <summary>
		/// The invisible node whose children are the root nodes.
		/// </summary>
		ITreeTableNode Sentinel { get; }

		int ColumnCount { get; }

		TreeTableColumn GetColumn(int nColumnIndex);

		event TreeTableModelEventHandler StructureChanged;

		event TreeTableModelEventHandler Changed;

		void RaiseChanged(TreeTableModelEventArgs e);

		void RaiseInserted(TreeTableModelEventArgs e);

		void RaiseRemoved(TreeTableModelEventArgs e);
	}
}
