/*
 * Read-only leaf row of a tree table that shows one redundant area: its start in column 0 and its
 * size in column 1. It has no parent and no children, and no cell can be edited. The modifyable
 * flag changes only the text colour.
 */
using System;
using System.Drawing;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.Redundancy
{
    // TreeTable is readonly

    class RegisteredAddressesTreeTableNode : ITreeTableNode
    {
        private IRedundantArea _area;
        /// <summary>
        /// When false, GetValue draws the row's text in gray instead of black.
        /// </summary>
        private bool _bModifyable;

        internal RegisteredAddressesTreeTableNode(IRedundantArea area, bool bModifyable)
        {
            _area = area;
            _bModifyable = bModifyable;
        }

        internal IRedundantArea Area
        {
            get { return _area; }
        }

        internal bool Modifyable
        {
            get { return _bModifyable; }
        }

        #region Implementation of ITreeTableNode

        public int ChildCount
        {
            get { return 0; }
        }

        public ITreeTableNode GetChild(int nIndex)
        {
            return null;
        }

        public int GetIndex(ITreeTableNode node)
        {
            return -1;
        }

        /// <summary>
        /// Returns display data whose shown text and value are the same: the area's start for
        /// column 0, and its size as a string for column 1. Any other index throws.
        /// </summary>
        public object GetValue(int nColumnIndex)
        {
            Color foreColor = Color.Black;
            Color backColor = Color.Transparent;
            FontStyle fontStyle = FontStyle.Regular;
            // The background stays transparent either way, so only the text colour marks a row
            // that cannot be modified.
            if (!_bModifyable)
            {
                foreColor = Color.Gray;
                backColor = Color.Transparent;
            }

            switch (nColumnIndex)
            {
                case 0:
                    // Start
                    return new RedundancyTreeTableNodeData(null, null, null, _area.Start, _area.Start, foreColor, backColor, fontStyle, false, false);
                case 1:
                    // Size
                    return new RedundancyTreeTableNodeData(null, null, null, _area.Size.ToString(), _area.Size.ToString(), foreColor, backColor, fontStyle, false, false);
                default:
                    throw new ArgumentOutOfRangeException("nColumnIndex");
            }
        }

        public bool HasChildren
        {
            get { return false; }
        }

        public bool IsEditable(int nColumnIndex)
        {
            return false;
        }

        public ITreeTableNode Parent
        {
            get { return null; }
        }

        public void SetValue(int nColumnIndex, object value)
        {
            // Always throws, which matches IsEditable returning false for every column.
            throw new InvalidOperationException("This node is read-only.");
        }

        /// <summary>
        /// Does nothing, since the node has no children to swap.
        /// </summary>
        public void SwapChildren(int nIndex1, int nIndex2)
        {
        }

        #endregion
    }
}
