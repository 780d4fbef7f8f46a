// Stands in for the host framework's DefaultTreeTableModel: the columns and the root nodes of a tree table, under an invisible sentinel node.
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.Controls
{
	public class DefaultTreeTableModel : ITreeTableModel
	{
		private readonly List<TreeTableColumn> _columns = new List<TreeTableColumn>();

		private readonly SentinelNode _sentinel = new SentinelNode();

		public event TreeTableModelEventHandler StructureChanged;

		public event TreeTableModelEventHandler Changed;

		public ITreeTableNode Sentinel
		{
			get { return _sentinel; }
		}

		public int ColumnCount
		{
			get { return _columns.Count; }
		}

		public TreeTableColumn GetColumn(int nColumnIndex)
		{
			return _columns[nColumnIndex];
		}

		/// <summary>
		/// Adds the column at the end and returns its index.
		/// </summary>
		public int AddColumn(string stText, HorizontalAlignment alignment, ITreeTableViewRenderer renderer, ITreeTableViewEditor editor, bool bResizable = true)
		{
			_columns.Add(new TreeTableColumn(stText, alignment, renderer, editor, bResizable));
			RaiseStructureChanged(new TreeTableModelEventArgs(null, -1, null));
			return _columns.Count - 1;
		}

		public void RemoveColumn(int nColumnIndex)
		{
			_columns.RemoveAt(nColumnIndex);
			RaiseStructureChanged(new TreeTableModelEventArgs(null, -1, null));
		}

		public void AddRootNode(ITreeTableNode node)
		{
			_sentinel.Children.Add(node);
			RaiseStructureChanged(new TreeTableModelEventArgs(null, _sentinel.Children.Count - 1, node));
		}

		public void RemoveRootNode(ITreeTableNode node)
		{
			int nIndex = _sentinel.Children.IndexOf(node);
			if (nIndex >= 0)
			{
				_sentinel.Children.RemoveAt(nIndex);
				RaiseStructureChanged(new TreeTableModelEventArgs(null, nIndex, node));
			}
		}

		public void RemoveRootNode(int nIndex)
		{
			ITreeTableNode node = _sentinel.Children[nIndex];
			_sentinel.Children.RemoveAt(nIndex);
			RaiseStructureChanged(new TreeTableModelEventArgs(null, nIndex, node));
		}

		public void InsertRootNode(int nIndex, ITreeTableNode node)
		{
			_sentinel.Children.Insert(nIndex, node);
			RaiseStructureChanged(new TreeTableModelEventArgs(null, nIndex, node));
		}

		public void ClearRootNodes()
		{
			_sentinel.Children.Clear();
			RaiseStructureChanged(new TreeTableModelEventArgs(null, -1, null));
		}

		// Sorts the root nodes (the only children the default model keeps itself) with the given comparer.
		public void Sort(ITreeTableNode node, bool recurse, System.Collections.IComparer comparer)
		{
			if (node == null || node == _sentinel)
			{
				_sentinel.Children.Sort(comparer.Compare);
				RaiseStructureChanged(new TreeTableModelEventArgs(null, -1, null));
			}
		}

		public void RaiseStructureChanged(TreeTableModelEventArgs e)
		{
			StructureChanged?.Invoke(this, e);
		}

		public void RaiseChanged(TreeTableModelEventArgs e)
		{
			Changed?.Invoke(this, e);
		}

		private class SentinelNode : ITreeTableNode
		{
			public readonly List<ITreeTableNode> Children = new List<ITreeTableNode>();

			public int ChildCount
			{
				get { return Children.Count; }
			}

			public bool HasChildren
			{
				get { return Children.Count > 0; }
			}

			public ITreeTableNode Parent
			{
				get { return null; }
			}

			public ITreeTableNode GetChild(int nIndex)
			{
				return Children[nIndex];
			}

			public int GetIndex(ITreeTableNode node)
			{
				return Children.IndexOf(node);
			}

			public object GetValue(int nColumnIndex)
			{
				return null;
			}

			public bool IsEditable(int nColumnIndex)
			{
				return false;
			}

			public void SetValue(int nColumnIndex, object value)
			{
			}

			public void SwapChildren(int nIndex1, int nIndex2)
			{
				ITreeTableNode node = Children[nIndex1];
				Children[nIndex1] = Children[nIndex2];
				Children[nIndex2] = node;
			}
		}

		/// <summary>
		/// Tells the views that a node was inserted below the event's parent node.
		/// </summary>
		public void RaiseInserted(TreeTableModelEventArgs e)
		{
			RaiseStructureChanged(e);
		}

		/// <summary>
		/// Tells the views that a node was removed below the event's parent node.
		/// </summary>
		public void RaiseRemoved(TreeTableModelEventArgs e)
		{
			RaiseStructureChanged(e);
		}
	}
}
