// Stands in for the host framework's AbstractTreeTableModel: the base of the parts' tree table models, which keep their columns and nodes in an underlying default model.
using System;

namespace PELTELOR.ElreVia.Controls.Controls
{
	public abstract class AbstractTreeTableModel : ITreeTableModel
	{
		private readonly DefaultTreeTableModel _underlyingModel = new DefaultTreeTableModel();

		protected AbstractTreeTableModel()
		{
			_underlyingModel.StructureChanged += (sender, e) => StructureChanged?.Invoke(this, e);
			_underlyingModel.Changed += (sender, e) => Changed?.Invoke(this, e);
		}

		public event TreeTableModelEventHandler StructureChanged;

		public event TreeTableModelEventHandler Changed;

		protected DefaultTreeTableModel UnderlyingModel
		{
			get { return _underlyingModel; }
		}

		public ITreeTableNode Sentinel
		{
			get { return _underlyingModel.Sentinel; }
		}

		public int ColumnCount
		{
			get { return _underlyingModel.ColumnCount; }
		}

		public TreeTableColumn GetColumn(int nColumnIndex)
		{
			return _underlyingModel.GetColumn(nColumnIndex);
		}

		public void Sort(ITreeTableNode node, bool recurse, System.Collections.IComparer comparer)
		{
			_underlyingModel.Sort(node, recurse, comparer);
		}

		public virtual void RaiseChanged(TreeTableModelEventArgs e)
		{
			_underlyingModel.RaiseChanged(e);
		}

		/// <summary>
		/// Tells the views that the columns changed, so that they read them again.
		/// </summary>
		public void RaiseColumnsChanged()
		{
			RaiseStructureChanged(new TreeTableModelEventArgs(null, -1, null));
		}

		public void RaiseStructureChanged(TreeTableModelEventArgs e)
		{
			_underlyingModel.RaiseStructureChanged(e);
		}

		/// <summary>
		/// Tells the views that a node was inserted below the event's parent node.
		/// </summary>
		public void RaiseInserted(TreeTableModelEventArgs e)
		{
			_underlyingModel.RaiseStructureChanged(e);
		}

		/// <summary>
		/// Tells the views that a node was removed below the event's parent node.
		/// </summary>
		public void RaiseRemoved(TreeTableModelEventArgs e)
		{
			_underlyingModel.RaiseStructureChanged(e);
		}
	}
}
