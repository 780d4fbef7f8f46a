/*
 * A tree-table model that lists devices as flat root rows with two columns: a read-only display
 * name and an editable node ID. The three Add methods put node creation and AddRootNode between
 * the view's BeginUpdate and EndUpdate calls. Each returns the new node, so callers can later read
 * its DeviceName, NodeID or SDOChannel. Every node keeps a reference to the model. When the node
 * ID is edited, the node clamps the value and then calls the model's RaiseChanged. The three node
 * subclasses differ only in their type, and SDO channel nodes also carry an extra channel byte.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
    internal class DoubleNodeIdSelectModel : AbstractTreeTableModel
    {
        public TreeTableView View { get; }

        public DoubleNodeIdSelectModel(TreeTableView view)
        {
            View = view;
            // The column order here must match COLUMN_NAME (0) and COLUMN_NODEID (1) in
            // DoubleNodeIdNodeBase. The node ID column gets the DeviceNodeID numeric editor.
            UnderlyingModel.AddColumn(Strings.TreetableColumnDevicename, HorizontalAlignment.Left,
                LabelTreeTableViewRenderer.NormalStringWithReadOnly, TextBoxTreeTableViewEditor.TextBox);
            UnderlyingModel.AddColumn(Strings.TreetableColumnNodeId, HorizontalAlignment.Left,
                LabelTreeTableViewRenderer.NormalStringWithReadOnly, NumericTableViewEditor.DeviceNodeID, true);
        }

        public DoubleSDOChannelID AddDoubleNodeID(string stDisplayName, string stDeviceName, UInt16 usNodeId, byte bySDOChannel)
        {
            // The node starts as null because it is assigned inside try. If the constructor or
            // AddRootNode throws, the exception propagates after finally has ended the update.
            DoubleSDOChannelID node = null;
            try
            {
                View.BeginUpdate();
                node = new DoubleSDOChannelID(stDisplayName, stDeviceName, usNodeId, bySDOChannel, this);
                UnderlyingModel.AddRootNode(node);
            }
            finally
            {
                // EndUpdate is in finally, so a failure while creating or adding the node still
                // ends the update begun above.
                View.EndUpdate();
            }
            return node;
        }

        public DoubleRedundancyNodeID AddDoubleRedundancyNodeID(string stDisplayName, string stDeviceName, UInt16 usNodeId)
        {
            DoubleRedundancyNodeID node = null;
            try
            {
                View.BeginUpdate();
                node = new DoubleRedundancyNodeID(stDisplayName, stDeviceName, usNodeId, this);
                UnderlyingModel.AddRootNode(node);
            }
            finally
            {
                View.EndUpdate();
            }
            return node;
        }

        public DoubleHeartbeatID AddDoubleHeartbeatID(string stDisplayName, string stDeviceName, UInt16 usNodeId)
        {
            DoubleHeartbeatID node = null;
            try
            {
                View.BeginUpdate();
                node = new DoubleHeartbeatID(stDisplayName, stDeviceName, usNodeId, this);
                UnderlyingModel.AddRootNode(node);
            }
            finally
            {
                View.EndUpdate();
            }
            return node;
        }

        /// <summary>
        /// Removes every row, because all of these nodes are added as root nodes.
        /// </summary>
        public void RemoveAllNodes()
        {
            UnderlyingModel.ClearRootNodes();
        }
    }

    /// <summary>
    /// The shared row type for the three kinds of ID. Column 0 shows the display name and column 1
    /// shows the node ID, which is the only value that can change after construction. Parent is
    /// always null, so each row is a root.
    /// </summary>
    internal abstract class DoubleNodeIdNodeBase : ITreeTableNode
    {
        private readonly DoubleNodeIdSelectModel _model;

        public const int COLUMN_NAME = 0;
        public const int COLUMN_NODEID = 1;

        /// <summary>
        /// DeviceName is kept for callers. Column 0 of the table shows the display name instead.
        /// </summary>
        public string DeviceName { get; }
        private readonly string _stIdentName;
        public UInt16 NodeID { get; private set; }

        private readonly ArrayList _children = new ArrayList();

        protected DoubleNodeIdNodeBase(string stDisplayName, string stDeviceName, UInt16 usNodeId, DoubleNodeIdSelectModel model)
        {
            _model = model;
            DeviceName = stDeviceName;
            _stIdentName = stDisplayName;
            NodeID = usNodeId;
        }

        /// <summary>
        /// Column 0 returns the display name and column 1 returns the node ID as a UInt16. Any
        /// other index throws ArgumentOutOfRangeException.
        /// </summary>
        public object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case COLUMN_NAME:
                    return _stIdentName;
                case COLUMN_NODEID:
                    return NodeID;
                default:
                    throw new ArgumentOutOfRangeException("nColumnIndex");
            }
        }

        public bool HasChildren => (ChildCount > 0);

        public int ChildCount => _children.Count;

        /// <summary>
        /// Only column 1 accepts a value. The cast unboxes it, so it must be a boxed UInt16, or an
        /// InvalidCastException is thrown. Values above 127 are clamped, so an entry of 200 becomes
        /// 127. Writes to other columns are ignored and raise no change notification.
        /// </summary>
        public void SetValue(int nColumnIndex, object value)
        {
            var bValueSet = false;
            if (nColumnIndex == COLUMN_NODEID)
            {
                NodeID = (UInt16)value;
                if (NodeID < 0) NodeID = 0;
                if (NodeID > 127) NodeID = 127;
                bValueSet = true;
            }

            if (bValueSet)
            {
                _model.RaiseChanged(new TreeTableModelEventArgs(this, nColumnIndex, this));
            }
        }

        public int GetIndex(ITreeTableNode node)
        {
            return _children.IndexOf(node);
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {

        }

        /// <summary>
        /// An index at or beyond the count returns null. A negative index is not checked here and
        /// goes to the ArrayList indexer, which throws.
        /// </summary>
        public ITreeTableNode GetChild(int nIndex)
        {
            if (nIndex < _children.Count)
                return (ITreeTableNode)_children[nIndex];

            return null;
        }

        /// <summary>
        /// Only the node ID column is editable, which matches SetValue accepting only that column.
        /// </summary>
        public bool IsEditable(int nColumnIndex)
        {
            if (nColumnIndex == COLUMN_NODEID) return true;
            return false;
        }

        public ITreeTableNode Parent => null;
    }

    /// <summary>
    /// Adds the SDO channel byte given at construction. It cannot be changed afterwards and no
    /// column displays it.
    /// </summary>
    internal class DoubleSDOChannelID : DoubleNodeIdNodeBase
    {
        public DoubleSDOChannelID(string stDisplayName, string stDeviceName, UInt16 usNodeId, byte bySDOChannel, DoubleNodeIdSelectModel model)
            : base(stDisplayName, stDeviceName, usNodeId, model)
        {
            SDOChannel = bySDOChannel;
        }

        public byte SDOChannel { get; }
    }

    internal class DoubleRedundancyNodeID : DoubleNodeIdNodeBase
    {
        public DoubleRedundancyNodeID(string stDisplayName, string stDeviceName, UInt16 usNodeId, DoubleNodeIdSelectModel model)
            : base(stDisplayName, stDeviceName, usNodeId, model)
        {
        }
    }

    internal class DoubleHeartbeatID : DoubleNodeIdNodeBase
    {
        public DoubleHeartbeatID(string stDisplayName, string stDeviceName, UInt16 usNodeId, DoubleNodeIdSelectModel model)
            : base(stDisplayName, stDeviceName, usNodeId, model)
        {
        }
    }
}
