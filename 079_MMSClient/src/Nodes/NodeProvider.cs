/*
 * Builds tree views of one IED's SCL nodes for the selection dialogs and writes the chosen node
 * paths into a device data grid. Both tree builders copy the matching IED node from the cached SCL
 * tree and prune the copy with a processor: one strips LN0 branches, and the other keeps only LN0
 * branches that lead to report controls. AddNode shows the selection window, then AddNodes writes
 * each selected path into the grid's underlying DataTable before the window refreshes the grid.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using CodeBaseUI.Grid;
using MMS.Client.SCLs;
using MMS.Client.Serializers;
using DataObject = MMS.Client.Serializers.DataObject;

namespace MMS.Client.Nodes
{
    /// <summary>
    /// Provides IED and LN nodes of DataObjects and DataAttributes for GOOSE and SMV dialog.
    /// </summary>
    [TypeGuid("{014794FA-749E-4434-A4CD-C1EEE11D70F8}")]
    public class NodeProvider : INodeProvider
    {
        public TreeView CreateLNTreeView(IMetaObjectStub iedStub)
        {
            return CreateTreeView(iedStub, RemoveLN0);
        }

        public TreeView CreateLN0TreeView(IMetaObjectStub iedStub)
        {
            return CreateTreeView(iedStub, GetLN0);
        }

        /// <summary>
        /// Performs add/ remove action for GOOSE/SMV data attributes and LN nodes.
        /// </summary>
        public void AddNode(AddNodeWindow addNodeWindow, DeviceDataGrid dataGrid, DataGridViewCell dataGridViewCellclicked, string columnName)
        {
            using (addNodeWindow)
            {
                if (addNodeWindow.ShowDialog() != DialogResult.OK)
                {
                    return;
                }

                // Rows are written to the table behind the grid, so a grid not bound through a
                // BindingSource over a DataView is left unchanged.
                if (dataGrid.DataSource is not BindingSource source || source.List is not DataView dataView)
                {
                    return;
                }

                AddNodes(addNodeWindow, dataView.Table, dataGridViewCellclicked, columnName);
                addNodeWindow.UpdateDataTable(dataView.Table, dataGrid);
            }
        }

        private void AddNodes(AddNodeWindow addDataAttibuteWindow, DataTable dataTable, DataGridViewCell dataGridViewCellclicked, string columnName)
        {
            foreach (NodeInformation node in addDataAttibuteWindow.SelectedNodes)
            {
                // Only the first selected node can overwrite the clicked row, and only if that row
                // lies inside the table and is bound to a data row. For example, with three nodes
                // chosen and row 2 of 5 clicked, row 2 takes the first path and two rows are
                // appended.
                if (addDataAttibuteWindow.SelectedNodes.ToList().IndexOf(node) == 0
                    && dataTable.Rows.Count > 0
                    && dataTable.Rows.Count > dataGridViewCellclicked.RowIndex
                    && dataGridViewCellclicked.OwningRow.DataBoundItem is DataRowView clickedRow)
                {
                    // Replace clicked row -> prevent empty row
                    clickedRow.Row[columnName] = node.Path;
                }
                else
                {
                    DataRow row = dataTable.NewRow();
                    row[columnName] = node.Path;
                    dataTable.Rows.Add(row);
                }
            }
        }

        private TreeView CreateTreeView(IMetaObjectStub iedStub, Func<TreeNode, bool> nodeProcessor)
        {
            var treeView = new TreeView();
            ISCLNode scl = AP.Deps.SCLProvider.GetSclNodeCacheFrom(iedStub);
            if (scl == null)
            {
                return treeView;
            }

            var selectedIedName = AP.Deps.IEDService.GetIedName(iedStub);
            var treeNodes = scl.IedNodes?.Nodes;
            if (treeNodes == null)
            {
                return treeView;
            }

            foreach (TreeNode node in treeNodes)
            {
                // The node is cloned together with its children so that pruning never alters the
                // cached SCL tree. If the processor rejects a clone, the loop keeps looking for
                // another node with the same name.
                if (!node.Text.Equals(selectedIedName, StringComparison.OrdinalIgnoreCase) || node.Clone() is not TreeNode iedNode
                                                                                           || !nodeProcessor(iedNode))
                {
                    continue;
                }

                treeView.Nodes.Add(iedNode);
                break;
            }

            return treeView;
        }

        private bool RemoveLN0(TreeNode node)
        {
            // Iterates over a snapshot list because children are removed from the collection
            // during the loop.
            foreach (var child in node.Nodes.Cast<TreeNode>().ToList())
            {
                if (child.Tag is LN0)
                {
                    node.Nodes.Remove(child);
                }
                else
                {
                    RemoveLN0(child);
                }
            }

            // Always accepts the node, so the LN tree view keeps the IED even when nothing is left
            // under it.
            return true;
        }

        private bool GetLN0(TreeNode node)
        {
            foreach (var child in node.Nodes.Cast<TreeNode>().ToList())
            {
                object treeNodeTag = child.Tag;
                // Removes logical nodes other than LN0 and any data object, keeping LN0 and other
                // branches for the report control check.
                if (treeNodeTag is LN && treeNodeTag is not LN0 || treeNodeTag is DataObject)
                {
                    node.Nodes.Remove(child);
                }
                else
                {
                    GetLN0(child);
                }
            }

            return ContainsReportControl(node);
        }

        private bool ContainsReportControl(TreeNode node)
        {
            // A report control node is kept whole without inspecting its children.
            if (node.Tag is ReportControl)
            {
                return true;
            }

            var acceptedParentNode = false;
            foreach (TreeNode childNode in node.Nodes.Cast<TreeNode>().ToList())
            {
                var acceptedChildNode = ContainsReportControl(childNode);
                if (!acceptedChildNode)
                {
                    node.Nodes.Remove(childNode);
                    continue;
                }

                acceptedParentNode = true;
            }

            // False for a leaf that is not a report control, so a branch survives only if some
            // descendant is one.
            return acceptedParentNode;
        }
    }
}
