using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DeviceEditorCANbus.Safety.Controls;

namespace PELTELOR.ElreVia.DeviceEditorCANbus.Safety.Forms
{
    /// <summary>
    /// Root row for one SRDO. Its child rows are created once, from MappingList at construction, so
    /// later changes to that list are not reflected.
    /// </summary>
    class SRDONode : ITreeTableNode
    {
        private readonly List<SRDOMappingNode> _children = new List<SRDOMappingNode>();

        public SRDONode(SRDO item)
        {
            ItemData = item;
            
            // Child order matches MappingList order.
            foreach (SRDOMapping m in item.MappingList)
            {
                _children.Add(new SRDOMappingNode(this, m));
            }
        }

        /// <summary>
        /// Number of sub nodes.
        /// </summary>
        /// <value>Number of sub nodes of current node.</value>
        public int ChildCount => _children.Count;

        /// <summary>
        /// Determines whether the current node has sub nodes.
        /// </summary>
        /// <value><b>true</b> if the current node has sub nodes.</value>
        public bool HasChildren => ChildCount > 0;
        
        /// <summary>
        /// Returns the SRDO linked to this node.
        /// </summary>
        /// <value>The SRDO linked to the node.</value>
        public SRDO ItemData { get; }

        /// <summary>
        /// Returns the Parent ITreeTableNode (always null as
        /// all frames are root nodes).
        /// </summary>
        /// <value>Parent.</value>
        public ITreeTableNode Parent => null;

        /// <summary>
        /// Gets the sub node (<see cref="ITreeTableNode"/> referenced by the index.
        /// </summary>
        /// <param name="nIndex">Index that is associated with the returned node.</param>
        /// <returns>The sub node associated with the index.</returns>
        public ITreeTableNode GetChild(int nIndex)
        {
            // An index outside 0 to ChildCount - 1 throws from the list indexer.
            return _children[nIndex];
        }

        /// <summary>
        /// Gets the index associated with the node provided.
        /// </summary>
        /// <param name="node">Sub node for which to look up the index.</param>
        /// <returns>Index that is associated with the provided node.</returns>
        public int GetIndex(ITreeTableNode node)
        {
            // Any node that is not an SRDOMappingNode becomes null and yields -1, because the list
            // never holds null.
            return _children.IndexOf(node as SRDOMappingNode);
        }

        /// <summary>
        /// Gets the associated value for the given column.
        /// </summary>
        /// <param name="nColumnIndex">Index of column.</param>
        /// <returns>Value to be associated with given column.</returns>
        public object GetValue(int nColumnIndex)
        {
            // Only the name column is filled, for example "16#1301: " plus the name. Every other
            // column is empty.
            SRDOViewItem dummy = new SRDOViewItem(this.ItemData);
            switch (nColumnIndex)
            {
                case SRDONodeModel.COLUMN_NAME: // name
                    return dummy.Text;
                default:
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
        /// Setting values in this tree is unsupported; always throws an
        /// InvalidOperationException.
        /// </summary>
        /// <param name="nColumnIndex">Useless.</param>
        /// <param name="value">Useless.</param>
        public void SetValue(int nColumnIndex, object value)
        {
            // Cells are never editable here, so reaching this call means IsEditable was ignored.
            throw new InvalidOperationException("This cell is read-only.");
        }
        
        /// <summary>
        /// No tree sorting for this model.
        /// </summary>
        /// <param name="nIndex1"></param>
        /// <param name="nIndex2"></param>
        public void SwapChildren(int nIndex1, int nIndex2)
        {
        }
        
    }
}
