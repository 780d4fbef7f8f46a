// Stands in for the host framework's TreeTableView: a list of rows built from a tree table model, one column for each of the model's columns; the cells are drawn by the columns' renderers.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.Controls
{
	public class TreeTableView : UserControl
	{
		private readonly List<TreeTableViewNode> _nodes = new List<TreeTableViewNode>();

		private readonly TreeTableViewNodeCollection _selectedNodes = new TreeTableViewNodeCollection();

		private readonly List<ITreeTableNode> _storedSelection = new List<ITreeTableNode>();

		private TreeTableViewNode _topNode;

		private readonly List<ColumnHeader> _columns = new List<ColumnHeader>();

		private ITreeTableModel _model;

		private int _nUpdateCount;

		private bool _bStale;

		private TreeTableViewNode _editNode;

		private int _nEditColumn;

		private Control _editControl;

		private ITreeTableViewEditor _editor;

		public TreeTableView()
		{
			DoubleBuffered = true;
		}

		public event EventHandler SelectionChanged;

		public ITreeTableModel Model
		{
			get { return _model; }
			set
			{
				if (_model != null)
				{
					_model.StructureChanged -= OnModelChanged;
					_model.Changed -= OnModelChanged;
				}
				_model = value;
				if (_model != null)
				{
					_model.StructureChanged += OnModelChanged;
					_model.Changed += OnModelChanged;
				}
				Rebuild();
			}
		}

		/// <summary>
		/// The rows follow the model also while an update is open.
		/// </summary>
		public IList<TreeTableViewNode> Nodes
		{
			get
			{
				if (_bStale)
					Rebuild();
				return _nodes;
			}
		}

		public TreeTableViewNodeCollection SelectedNodes
		{
			get { return _selectedNodes; }
		}

		public IList<ColumnHeader> Columns
		{
			get { return _columns; }
		}

		public int RowHeight
		{
			get { return Font.Height + 4; }
		}

		public int HeaderHeight
		{
			get { return HeaderStyle == ColumnHeaderStyle.None ? 0 : RowHeight; }
		}

		public bool ReadOnly { get; set; }

		public bool AllowColumnReorder { get; set; }

		public bool AutoRestoreSelection { get; set; }

		public bool DoNotShrinkColumnsAutomatically { get; set; }

		public bool ForceFocusOnClick { get; set; }

		public bool GridLines { get; set; }

		public ColumnHeaderStyle HeaderStyle { get; set; } = ColumnHeaderStyle.Nonclickable;

		public bool ImmediateEdit { get; set; }

		public int Indent { get; set; }

		public bool KeepColumnWidthsAdjusted { get; set; }

		public bool MultiSelect { get; set; }

		public bool NoSearchStrings { get; set; }

		public bool OpenEditOnDblClk { get; set; }

		public bool Scrollable { get; set; }

		public bool ShowLines { get; set; }

		public bool ShowPlusMinus { get; set; }

		public bool ShowRootLines { get; set; }

		public ImageList SmallImageList { get; set; }

		public bool ToggleOnDblClk { get; set; }

		public bool OnlyWhenFocused { get; set; }

		public event ColumnClickEventHandler ColumnClick;

		/// <summary>
		/// The selected row, or null while nothing is selected.
		/// </summary>
		public TreeTableViewNode FocusedNode
		{
			get { return _selectedNodes.Count > 0 ? _selectedNodes[_selectedNodes.Count - 1] : null; }
		}

		public void DeselectAll()
		{
			if (_selectedNodes.Count == 0)
				return;
			_selectedNodes.Clear();
			RaiseSelectionChanged();
			Invalidate();
		}

		/// <summary>
		/// Drops the model and with it every row.
		/// </summary>
		public void Clear()
		{
			Model = null;
		}

		/// <summary>
		/// Remembers the sort order shown in the header of the column.
		/// </summary>
		public void SetColumnHeaderSortOrderIcon(int nColumnIndex, SortOrder order)
		{
			if (nColumnIndex >= 0 && nColumnIndex < _columns.Count)
				_columns[nColumnIndex].Tag = order;
		}

		protected override void OnMouseClick(MouseEventArgs e)
		{
			base.OnMouseClick(e);
			if (e.Y < HeaderHeight && HeaderStyle == ColumnHeaderStyle.Clickable)
			{
				int nLeft = 0;
				for (int i = 0; i < _columns.Count; i++)
				{
					if (e.X >= nLeft && e.X < nLeft + _columns[i].Width)
						ColumnClick?.Invoke(this, new ColumnClickEventArgs(i));
					nLeft += _columns[i].Width;
				}
			}
		}

		public ITreeTableNode GetModelNode(TreeTableViewNode node)
		{
			return node != null ? node.ModelNode : null;
		}

		/// <summary>
		/// The row that shows the model node, or null while it is not shown.
		/// </summary>
		public TreeTableViewNode GetViewNode(ITreeTableNode modelNode)
		{
			return Rows().Find(node => node.ModelNode == modelNode);
		}

		/// <summary>
		/// The first row, or null while the view is empty.
		/// </summary>
		public TreeTableViewNode TopNode
		{
			get { return _topNode != null && Rows().Contains(_topNode) ? _topNode : _nodes.Count > 0 ? _nodes[0] : null; }
			set { _topNode = value; }
		}

		/// <summary>
		/// The stand-in shows every node at once: there is no expanded state to keep.
		/// </summary>
		public void StoreExpandedNodes()
		{
		}

		public void RestoreExpandedNodes()
		{
		}

		/// <summary>
		/// Keeps the model nodes of the selected rows, for <see cref="RestoreSelectedNodes"/> after the model changed.
		/// </summary>
		public void StoreSelectedNodes()
		{
			_storedSelection.Clear();
			foreach (TreeTableViewNode node in _selectedNodes)
				_storedSelection.Add(node.ModelNode);
		}

		public void RestoreSelectedNodes()
		{
			_selectedNodes.Clear();
			foreach (TreeTableViewNode node in Rows())
			{
				if (_storedSelection.Contains(node.ModelNode))
					_selectedNodes.Add(node);
			}
			RaiseSelectionChanged();
		}

		public event TreeTableViewCancelEventHandler BeforeCollapse;

		/// <summary>
		/// Raised when the user drags a row with the left button held down.
		/// </summary>
		public event TreeTableViewDragEventHandler NodeDrag;

		/// <summary>
		/// Shares the view's width among the columns in proportion to the given weights; the last weight serves the columns beyond the list.
		/// </summary>
		public void DistributeColumnWidths(params int[] weights)
		{
			if (weights == null || weights.Length == 0 || _columns.Count == 0)
				return;
			int nSum = 0;
			for (int i = 0; i < _columns.Count; i++)
				nSum += weights[Math.Min(i, weights.Length - 1)];
			for (int i = 0; i < _columns.Count && nSum > 0; i++)
				_columns[i].Width = Math.Max(1, ClientSize.Width * weights[Math.Min(i, weights.Length - 1)] / nSum);
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			if (e.Button == MouseButtons.Left && NodeDrag != null)
			{
				TreeTableViewNode node = GetNodeAt(e.X, e.Y);
				if (node != null)
					NodeDrag(this, new TreeTableViewDragEventArgs(node));
			}
		}

		/// <summary>
		/// The row at the point, or null under the last row and in the header.
		/// </summary>
		public TreeTableViewNode GetNodeAt(int x, int y)
		{
			List<TreeTableViewNode> rows = Rows();
			int nRow = (y - HeaderHeight) / RowHeight;
			return y >= HeaderHeight && nRow < rows.Count ? rows[nRow] : null;
		}

		/// <summary>
		/// Raised when a row is activated by a double click.
		/// </summary>
		public event EventHandler NodeActivate;

		/// <summary>
		/// Raised when the width of a column was changed.
		/// </summary>
		public event EventHandler ColumnWidthChanged;

		protected override void OnMouseDoubleClick(MouseEventArgs e)
		{
			base.OnMouseDoubleClick(e);
			if (GetNodeAt(e.X, e.Y) != null)
				NodeActivate?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>
		/// Sizes the column to its widest cell; with bHeader the header text counts as well.
		/// </summary>
		public void AdjustColumnWidth(int nColumnIndex, bool bHeader)
		{
			if (_model == null || nColumnIndex >= _columns.Count)
				return;
			using (Graphics g = CreateGraphics())
			{
				int nWidth = bHeader ? TextRenderer.MeasureText(g, _columns[nColumnIndex].Text, Font).Width : 0;
				ITreeTableViewRenderer renderer = _model.GetColumn(nColumnIndex).Renderer;
				foreach (TreeTableViewNode node in Rows())
					nWidth = Math.Max(nWidth, renderer != null ? renderer.GetPreferredWidth(node, nColumnIndex, g) : 0);
				_columns[nColumnIndex].Width = nWidth + 8;
			}
			ColumnWidthChanged?.Invoke(this, EventArgs.Empty);
			Invalidate();
		}

		public bool HideSelection { get; set; }

		public event TreeTableViewEditEventHandler BeforeEdit;

		public event TreeTableViewEditEventHandler AfterEditAccepted;

		public event TreeTableViewEditEventHandler AfterEditCancelled;

		/// <summary>
		/// The cell being edited, else the focused node; the stand-in keeps no other focused column, so it is then 0.
		/// </summary>
		public TreeTableViewNode GetFocusedNode(out int nColumnIndex)
		{
			nColumnIndex = _editControl != null ? _nEditColumn : 0;
			return _editControl != null ? _editNode : FocusedNode;
		}

		internal bool IsEditing(TreeTableViewNode node, int nColumnIndex)
		{
			return _editControl != null && _editNode == node && _nEditColumn == nColumnIndex;
		}

		/// <summary>
		/// Asks the column's editor for its control (BeforeEdit may cancel); an editor that completes the edit at once has it accepted.
		/// </summary>
		internal void BeginEdit(TreeTableViewNode node, int nColumnIndex)
		{
			if (ReadOnly || _model == null || _editControl != null || !node.ModelNode.IsEditable(nColumnIndex))
				return;
			ITreeTableViewEditor editor = _model.GetColumn(nColumnIndex).Editor;
			TreeTableViewEditEventArgs e = new TreeTableViewEditEventArgs(node, nColumnIndex);
			BeforeEdit?.Invoke(this, e);
			if (editor == null || e.Cancel)
				return;
			bool bEditComplete = false;
			Control control = editor.BeginEdit(node, nColumnIndex, '\0', ref bEditComplete);
			if (control == null)
				return;
			_editNode = node;
			_nEditColumn = nColumnIndex;
			_editControl = control;
			_editor = editor;
			if (bEditComplete)
			{
				EndEdit(node, nColumnIndex, false);
				return;
			}
			control.Bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Entire);
			Controls.Add(control);
			control.Focus();
		}

		/// <summary>
		/// Removes the edit control; accepted, the editor's value is set on the model node. Raises AfterEditAccepted or AfterEditCancelled.
		/// </summary>
		internal void EndEdit(TreeTableViewNode node, int nColumnIndex, bool bCancel)
		{
			if (!IsEditing(node, nColumnIndex))
				return;
			Control control = _editControl;
			_editControl = null;
			_editNode = null;
			Controls.Remove(control);
			if (!bCancel)
				node.ModelNode.SetValue(nColumnIndex, _editor.AcceptEdit(node, control));
			control.Dispose();
			TreeTableViewEditEventArgs e = new TreeTableViewEditEventArgs(node, nColumnIndex);
			if (bCancel)
				AfterEditCancelled?.Invoke(this, e);
			else
				AfterEditAccepted?.Invoke(this, e);
		}

		public void FitToControl(bool bHeader, bool bShrink)
		{
			FitToControl(bHeader, bShrink, false);
		}

		/// <summary>
		/// The stand-in shows every node at once: nothing is collapsed.
		/// </summary>
		public void ExpandAll()
		{
		}

		/// <summary>
		/// Fits every column to its content.
		/// </summary>
		public void FitToControl(bool bHeader, bool bShrink, bool bAll)
		{
			for (int i = 0; i < Columns.Count; i++)
				AdjustColumnWidth(i, bHeader);
		}

		public void BeginUpdate()
		{
			_nUpdateCount++;
		}

		public void EndUpdate()
		{
			if (_nUpdateCount > 0 && --_nUpdateCount == 0)
				Rebuild();
		}

		internal void RaiseSelectionChanged()
		{
			SelectionChanged?.Invoke(this, EventArgs.Empty);
		}

		internal int GetRowIndex(TreeTableViewNode node)
		{
			return Rows().IndexOf(node);
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			TreeTableViewNode node = GetNodeAt(e.X, e.Y);
			if (node != null && !node.Selected)
			{
				if (!MultiSelect)
					_selectedNodes.Clear();
				node.Selected = true;
				Invalidate();
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			if (_model == null)
				return;
			int nLeft = 0;
			for (int i = 0; i < _columns.Count; i++)
			{
				if (HeaderHeight > 0)
					TextRenderer.DrawText(e.Graphics, _columns[i].Text, Font, new Rectangle(nLeft, 0, _columns[i].Width, HeaderHeight), ForeColor, TextFormatFlags.Left | TextFormatFlags.VerticalCenter);
				nLeft += _columns[i].Width;
			}
			foreach (TreeTableViewNode node in Rows())
			{
				if (node.Selected)
					e.Graphics.FillRectangle(SystemBrushes.Highlight, new Rectangle(0, node.GetBounds(0, CellBoundsPortion.Entire).Top, nLeft, RowHeight));
				for (int i = 0; i < _columns.Count; i++)
				{
					ITreeTableViewRenderer renderer = _model.GetColumn(i).Renderer;
					if (renderer != null)
						renderer.DrawCell(node, i, e.Graphics);
				}
			}
		}

		private void OnModelChanged(object sender, TreeTableModelEventArgs e)
		{
			if (_nUpdateCount == 0)
				Rebuild();
			else
				_bStale = true;
		}

		/// <summary>
		/// Builds the columns and rows anew from the model; the selection keeps the rows whose model nodes are still there.
		/// </summary>
		private void Rebuild()
		{
			_bStale = false;
			List<ITreeTableNode> selected = new List<ITreeTableNode>();
			foreach (TreeTableViewNode node in _selectedNodes)
				selected.Add(node.ModelNode);
			_nodes.Clear();
			_selectedNodes.Clear();
			if (_model != null)
			{
				for (int i = _columns.Count; i < _model.ColumnCount; i++)
				{
					TreeTableColumn column = _model.GetColumn(i);
					_columns.Add(new ColumnHeader { Text = column.Text, TextAlign = column.Alignment, Width = 100 });
				}
				while (_columns.Count > _model.ColumnCount)
					_columns.RemoveAt(_columns.Count - 1);
				ITreeTableNode sentinel = _model.Sentinel;
				for (int i = 0; i < sentinel.ChildCount; i++)
					_nodes.Add(new TreeTableViewNode(this, null, sentinel.GetChild(i)));
				foreach (TreeTableViewNode node in Rows())
				{
					if (selected.Contains(node.ModelNode))
						_selectedNodes.Add(node);
				}
			}
			else
				_columns.Clear();
			Invalidate();
		}

		private List<TreeTableViewNode> Rows()
		{
			List<TreeTableViewNode> rows = new List<TreeTableViewNode>();
			foreach (TreeTableViewNode node in _nodes)
				AddRows(node, rows);
			return rows;
		}

		private static void AddRows(TreeTableViewNode node, List<TreeTableViewNode> rows)
		{
			rows.Add(node);
			foreach (TreeTableViewNode child in node.Nodes)
				AddRows(child, rows);
		}
	}
}
