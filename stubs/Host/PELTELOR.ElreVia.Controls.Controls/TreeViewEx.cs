// Stands in for the host framework's TreeViewEx: a tree view whose caret node is the selected node and which tells when the selection changes.
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.Controls
{
	public class TreeViewEx : TreeView
	{
		public event EventHandler SelectionChanged;

		public TreeNode AnchorNode { get; set; }

		public TreeNode CaretNode
		{
			get { return SelectedNode; }
			set { SelectedNode = value; }
		}

		public TreeNode[] SelectedNodes
		{
			get { return SelectedNode == null ? new TreeNode[0] : new TreeNode[] { SelectedNode }; }
			set { SelectedNode = value != null && value.Length > 0 ? value[0] : null; }
		}

		protected override void OnAfterSelect(TreeViewEventArgs e)
		{
			base.OnAfterSelect(e);
			if (SelectionChanged != null)
				SelectionChanged(this, EventArgs.Empty);
		}
	}
}
