using System;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DeviceEditorCANbus.Safety.Controls;

namespace PELTELOR.ElreVia.DeviceEditorCANbus.Safety.Forms
{
    // mapping node
    class SRDOMappingNode : ITreeTableNode
    {
        private readonly SRDONode _parent;


        /// <summary>
        /// the mapping item
        /// </summary>
        public SRDOMapping MappingItem { get; }

        public SRDOMappingNode(SRDONode parent, SRDOMapping mapping)
        {
            _parent = parent;
            MappingItem = mapping;
        }

        /// <summary>
        /// Number of sub nodes. 0 in our case.
        /// </summary>
        /// <value>Number of sub nodes of current node.</value>
        public int ChildCount => 0;

        /// <summary>
        /// Determines whether the current node has sub nodes.
        /// </summary>
        /// <value><b>true</b> if the current node has sub nodes (no in our case).</value>
        public bool HasChildren => false;

        /// <summary>
        /// Parent node of the current node.
        /// </summary>
        /// <value>The parent node of the current node.</value>
        public ITreeTableNode Parent => _parent;

        /// <summary>
        /// Gets the sub node (<see cref="ITreeTableNode"/> referenced by the index.
        /// </summary>
        /// <param name="nIndex">Index that is assiciated with the returned node.</param>
        /// <returns>The sub node associated with the index.</returns>
        public ITreeTableNode GetChild(int nIndex)
        {
            // Mapping rows are leaves, so GetChild returns null for every index and GetIndex
            // returns -1.
            return null;
        }

        /// <summary>
        /// Gets the index associated with the node provided.
        /// </summary>
        /// <param name="node">Sub node for which to look up the index.</param>
        /// <returns>Index that is associated with the provided node.</returns>
        public int GetIndex(ITreeTableNode node)
        {
            return -1;
        }

        /// <summary>
        /// Used by <see cref="AbstractTreeTableModel" />, because it
        /// doesn't permit sorting.
        /// </summary>
        /// <param name="nIndex1">First index.</param>
        /// <param name="nIndex2">Second index.</param>
        /// <exception cref="NotImplementedException">Unused.</exception>
        public void SwapChildren(int nIndex1, int nIndex2)
        {
            // Throws, so the model must never ask a mapping row to reorder children.
            throw new NotImplementedException();
        }

        /// <summary>
        /// Gets the associated String for the given column.
        /// </summary>
        /// <param name="nColumnIndex">Index of column.</param>
        /// <returns>Value to be associated with given column.</returns>
        public object GetValue(int nColumnIndex)
        {
            // Builds throwaway view items so the tree shows the same texts as the list view.
            // Building the parent SRDOViewItem also builds every sibling mapping item on each
            // call.
            SRDOMappingViewItem dummy = new SRDOMappingViewItem(new SRDOViewItem(this._parent.ItemData), MappingItem);
            // Each column constant equals the SubItems index it reads, 0 through 3.
            switch (nColumnIndex)
            {
                case SRDONodeModel.COLUMN_NAME: // name
                    return dummy.SubItems[0].Text;
                case SRDONodeModel.COLUMN_OBJECT: // mapped object
                    return dummy.SubItems[1].Text;
                case SRDONodeModel.COLUMN_INVERSEOBJECT: // inverse object
                    return dummy.SubItems[2].Text;
                case SRDONodeModel.COLUMN_BITLENGTH: // bit length
                    return dummy.SubItems[3].Text;
                default:
                    // Any column past the bit length shows an empty string.
                    return string.Empty;
            }
        }

        /// <summary>
        /// Determines if the given column is editable, in combination
        /// that this interface does not provide SetValue actions. So values
        /// are never editable in this tree.
        /// </summary>
        /// <param name="nColumnIndex">The index of the column that should be checked.</param>
        /// <returns>Always returns false.</returns>
        public bool IsEditable(int nColumnIndex)
        {
            return false; // Never editable.
        }

        /// <summary>
        /// Used by <see cref="AbstractTreeTableModel" />, because it
        /// doesn't permit SetValue. Throws a NotImplementedException.
        /// </summary>
        /// <param name="nColumnIndex">Useless.</param>
        /// <param name="value">Useless.</param>
        /// <exception cref="NotImplementedException"></exception>
        public void SetValue(int nColumnIndex, object value)
        {
            // Throws NotImplementedException, whereas SRDONode throws InvalidOperationException.
            // IsEditable returning false keeps editors from calling this.
            throw new NotImplementedException();
        }
    }
}
