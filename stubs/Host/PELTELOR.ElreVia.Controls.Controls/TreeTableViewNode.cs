// Stands in for the host framework's TreeTableViewNode: the row of a tree table view that shows one node of the model.
using System;
using System.Collections.Generic;
using System.Drawing;

namespace PELTELOR.ElreVia.Controls.Controls
{
	public class TreeTableViewNode
	{
		private readonly List<TreeTableViewNode> _nodes = new List<TreeTableViewNode>();

		public TreeTableViewNode(TreeTableView view, TreeTableViewNode parent, ITreeTableNode modelNode)
		{
			View = view;
			Parent = parent;
			ModelNode = modelNode;
			for (int i = 0; i < modelNode.ChildCount; i++)
				_nodes.Add(new TreeTableViewNode(view, this, modelNode.GetChild(i)));
		}

		/// <summary>
		/// A node that is no row of a view, e.g. the value of a cell.
		/// </summary>
		protected TreeTableViewNode()
		{
		}

		public TreeTableView View { get; }

		public TreeTableViewNode Parent { get; }

		public ITreeTableNode ModelNode { get; }

		public IList<TreeTableViewNode> Nodes
		{
			get { return _nodes; }
		}

		/// <summary>
		/// The row's place among its siblings.
		/// </summary>
		public int Index
		{
			get { return Parent != null ? Parent.Nodes.IndexOf(this) : View.Nodes.IndexOf(this); }
		}

		/// <summary>
		/// The stand-in shows every row at once: a row is always expanded.
		/// </summary>
		public bool Expanded
		{
			get { return true; }
		}

		public void Expand()
		{
		}

		/// <summary>
		/// Takes the row (and its children) out of the view.
		/// </summary>
		public void Remove()
		{
			Selected = false;
			if (Parent != null)
				Parent.Nodes.Remove(this);
			else
				View.Nodes.Remove(this);
			View.Invalidate();
		}

		/// <summary>
		/// The values of the node's cells, one for each column of the view.
		/// </summary>
		public object[] CellValues
		{
			get
			{
				object[] values = new object[View.Columns.Count];
				for (int i = 0; i < values.Length; i++)
					values[i] = ModelNode.GetValue(i);
				return values;
			}
		}

		/// <summary>
		/// The stand-in's view shows every row: each is visible.
		/// </summary>
		public void EnsureVisible(int nColumnIndex)
		{
		}

		public void EnsureVisible()
		{
		}

		/// <summary>
		/// The number of child rows, with all their descendants when bIncludeSubTrees is set.
		/// </summary>
		public int GetNodeCount(bool bIncludeSubTrees)
		{
			int nCount = _nodes.Count;
			if (bIncludeSubTrees)
				foreach (TreeTableViewNode node in _nodes)
					nCount += node.GetNodeCount(true);
			return nCount;
		}

		/// <summary>
		/// The row's rectangle in the view, over all its columns.
		/// </summary>
		public Rectangle Bounds
		{
			get { return Rectangle.Union(GetBounds(0, CellBoundsPortion.Entire), GetBounds(Math.Max(0, View.Columns.Count - 1), CellBoundsPortion.Entire)); }
		}

		public bool IsEditing(int nColumnIndex)
		{
			return View.IsEditing(this, nColumnIndex);
		}

		public bool Selected
		{
			get { return View.SelectedNodes.Contains(this); }
			set
			{
				if (value == Selected)
					return;
				if (value)
					View.SelectedNodes.Add(this);
				else
					View.SelectedNodes.Remove(this);
				View.RaiseSelectionChanged();
			}
		}

		/// <summary>
		/// The cell's rectangle in the view: one row of the view's row height under the columns' widths.
		/// </summary>
		public Rectangle GetBounds(int nColumnIndex, CellBoundsPortion enumBoundsPortion)
		{
			int nLeft = 0;
			for (int i = 0; i < nColumnIndex && i < View.Columns.Count; i++)
				nLeft += View.Columns[i].Width;
			int nWidth = nColumnIndex < View.Columns.Count ? View.Columns[nColumnIndex].Width : 0;
			int nTop = View.HeaderHeight + View.GetRowIndex(this) * View.RowHeight;
			Rectangle bounds = new Rectangle(nLeft, nTop, nWidth, View.RowHeight);
			if (enumBoundsPortion != CellBoundsPortion.Entire)
				bounds.Inflate(-1, -1);
			return bounds;
		}

		/// <summary>
		/// Makes the node the focused one; the stand-in keeps no focused column.
		/// </summary>
		public void Focus(int nColumnIndex)
		{
			Selected = true;
		}

		/// <summary>
		/// Begins the edit of the cell through its column's editor, as a double click on it does.
		/// </summary>
		public void BeginEdit(int nColumnIndex)
		{
			View.BeginEdit(this, nColumnIndex);
		}

		/// <summary>
		/// Ends the edit of the cell: accepted, the editor's value goes into the model node.
		/// </summary>
		public void EndEdit(int nColumnIndex, bool bCancel)
		{
			View.EndEdit(this, nColumnIndex, bCancel);
		}
	}
}
