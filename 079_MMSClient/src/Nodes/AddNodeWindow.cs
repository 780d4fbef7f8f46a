/*
 * Shows a copy of a caller's tree in a modal dialog, lets the user pick a node, and returns every
 * leaf under that node, with its full path and tag, in SelectedNodes with DialogResult OK.
 * Selecting a node enables Add and, unless node information is hidden, fills the path, type and
 * variable type boxes from the node's tag. Double-clicking asks for confirmation and then returns
 * the same result as Add. UpdateDataTable is separate: it removes rows holding no string values,
 * then refreshes each remaining row's grid binding by index.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;

using CodeBaseUI.Grid;

using DeviceBinding;

using MMS.Client.Serializers;
using MMS.Client.Types;

namespace MMS.Client.Nodes
{
    public partial class AddNodeWindow : Form
    {
        /// <summary>
        /// Set once in the constructor; when true, the properties group box is hidden and selection
        /// skips filling its fields.
        /// </summary>
        private readonly bool hideNodeInformation;

        public AddNodeWindow(TreeView treeView, string windowName, bool hideNodeInformation = false)
        {
            this.InitializeComponent();
            this.hideNodeInformation = hideNodeInformation;

            // Stays disabled until OnAfterSelect sees a selected node.
            this.AddButton.Enabled = false;
            // Nodes are cloned because a TreeNode can belong to only one tree, so the caller's
            // tree keeps its own nodes.
            this.CloneTreeView(treeView);
            this.TreeView.AfterSelect += this.OnAfterSelect;
            this.TreeView.AfterExpand += this.TreeViewAfterExpand;
            this.TreeView.AfterCollapse += this.TreeViewAfterCollapse;
            this.TreeView.NodeMouseDoubleClick += this.OnNodeMouseDoubleClick;
            this.Text = windowName;
            this.HideFirstTableLayoultRow();
        }

        /// <summary>
        /// Stays null unless Add or a confirmed double-click sets it; Cancel leaves it unset.
        /// </summary>
        public HashSet<NodeInformation> SelectedNodes { get; private set; }

        public void UpdateDataTable(DataTable dataTable, DeviceDataGrid deviceDataGrid)
        {
            // Materialized first so no row is deleted while the lazy iterator is still walking
            // dataTable.Rows.
            List<DataRow> rowsToDelete = this.GetRowsToDelete(dataTable).ToList();
            this.DeleteEmptyRows(rowsToDelete);
            // Runs after deletion so the indices passed to the grid follow the rows that are left.
            this.UpdateRowBindings(dataTable, deviceDataGrid);
        }

        private void HideFirstTableLayoultRow()
        {
            if (this.hideNodeInformation)
            {
                // AutoSize lets the first row shrink once the group box is hidden.
                this.MainTableLayoutPanel.RowStyles[0].SizeType = SizeType.AutoSize;
                this.PropertiesGroupBox.Visible = false;
            }
        }

        private void CloneTreeView(TreeView treeView)
        {
            if (treeView == null)
            {
                return;
            }

            foreach (TreeNode node in treeView.Nodes)
            {
                this.TreeView.Nodes.Add(node.Clone() as TreeNode);
            }
        }

        private IEnumerable<DataRow> GetRowsToDelete(DataTable dataTable)
        {
            foreach (DataRow row in dataTable.Rows)
            {
                // A row qualifies when no cell is a string, so a row of DBNull and numbers is
                // deleted, while one text cell keeps it; a row with no cells also qualifies.
                if (row.ItemArray.All(i => !(i is string)))
                {
                    yield return row;
                }
            }
        }

        private void UpdateRowBindings(DataTable dataTable, DeviceDataGrid deviceDataGrid)
        {
            foreach (DataRow row in dataTable.Rows)
            {
                // The row's position is passed as both index arguments to the grid.
                int index = dataTable.Rows.IndexOf(row);
                IDeviceBinding binding = deviceDataGrid.GetDeviceBinding(index, index, false, null);
                deviceDataGrid.UpdateDeviceBinding(index, binding);
            }
        }

        private void DeleteEmptyRows(List<DataRow> rowsToDelete)
        {
            foreach (DataRow row in rowsToDelete)
            {
                row.Delete();
            }
        }

        private void OnNodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            // The prompt defaults to No, so the dialog closes only on an explicit Yes.
            if (AP.Deps.Engine.MessageService.Prompt(Strings.AddDataTtributeNodes, PELTELOR.ElreVia.Core.PromptChoice.YesNo, PELTELOR.ElreVia.Core.PromptResult.No) == PELTELOR.ElreVia.Core.PromptResult.Yes)
            {
                this.SelectedNodes = this.GetPaths(this.TreeView.SelectedNode);
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
        }

        private void TreeViewAfterCollapse(object sender, TreeViewEventArgs e)
        {
            // Index 0 is the closed-folder image in the designer's image list.
            e.Node.ImageIndex = 0;
        }

        private void TreeViewAfterExpand(object sender, TreeViewEventArgs e)
        {
            // Index 1 is the opened-folder image.
            e.Node.ImageIndex = 1;
        }

        private void OnAfterSelect(object sender, EventArgs e)
        {
            this.AddButton.Enabled = this.TreeView.SelectedNode.IsSelected;
            this.TreeView.FullRowSelect = true;

            if (this.hideNodeInformation)
            {
                return;
            }

            this.PopulateNodeInformation();
        }

        private void PopulateNodeInformation()
        {
            this.NodePath.Text = this.TreeView.SelectedNode.FullPath;

            // Cleared first so a node whose tag is neither DA nor BDA does not show the previous
            // node's values.
            this.NodeVariableType.Text = string.Empty;
            this.NodeType.Text = string.Empty;

            if (this.TreeView.SelectedNode.Tag is DA da)
            {
                this.NodeType.Text = da.BType;
            }
            else if (this.TreeView.SelectedNode.Tag is BDA bda)
            {
                this.NodeType.Text = bda.BType;
            }

            // Without a type there is nothing to look up, so the variable type stays empty.
            if (string.IsNullOrEmpty(this.NodeType.Text))
            {
                return;
            }

            ConstraintType constraintType = new ConstraintType();
            this.NodeVariableType.Text = constraintType.GetVariableType(this.NodeType.Text);
        }

        private void OnAddPath(object sender, EventArgs e)
        {
            if (!this.TreeView.SelectedNode.IsSelected)
            {
                return;
            }

            this.SelectedNodes = this.GetPaths(this.TreeView.SelectedNode);
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private HashSet<NodeInformation> GetPaths(TreeNode currentNode)
        {
            HashSet<NodeInformation> foundPaths = new HashSet<NodeInformation>();

            if (currentNode == null)
            {
                return foundPaths;
            }

            // A leaf returns only itself; otherwise children are merged recursively, so a node
            // with two leaf children and one child holding three leaves yields five entries if all
            // are distinct.
            if (currentNode.Nodes.Count == 0)
            {
                foundPaths.Add(new NodeInformation(currentNode.FullPath, currentNode.Tag));
            }
            else
            {
                foreach (TreeNode child in currentNode.Nodes)
                {
                    foundPaths.UnionWith(this.GetPaths(child));
                }
            }

            return foundPaths;
        }

        private void OnCancelClick(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // components owns the tree's image list, which is disposed here.
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }
    }
}
