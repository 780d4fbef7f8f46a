using System.Collections.Generic;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.ProfinetIO.ConfigControls
{
    /// <summary>
    /// An item in the observed tree structure
    /// </summary>
    public abstract class AbstractTreeNode : ITreeTableNode
    {
        protected ITreeTableModel _model;
        protected ITreeTableNode _parent;
        protected List<ITreeTableNode> _children = new List<ITreeTableNode>();

        /// <summary>
        /// returns the tree-node
        /// </summary>
        /// <param name="nColumnIndex"></param>
        /// <returns></returns>
        public abstract object GetValue(int nColumnIndex);

        /// <summary>
        /// sets the tree-node value
        /// </summary>
        /// <param name="nColumnIndex"></param>
        /// <param name="value"></param>
        public abstract void SetValue(int nColumnIndex, object value);

        public AbstractTreeNode(ITreeTableModel treeTableModel, ITreeTableNode parent)
        {
            _model = treeTableModel;
            _parent = parent;
        }

        internal List<ITreeTableNode> ChildNodes
        {
            get
            {
                return _children;
            }
        }
        public AbstractTreeNode()
        {
        }

        /// <summary>
        /// Add a node to the tree as a child to this node
        /// </summary>
        /// <param name="child"></param>
        public void AddChild(AbstractTreeNode child)
        {
            // Adopts the child into this tree before the insert event, so listeners see the right
            // model and parent.
            child._model = _model;
            child._parent = this;
            AddChild((ITreeTableNode)child);
        }

        /// <summary>
        /// Add a node to the tree as a child to this node
        /// </summary>
        /// <param name="child"></param>
        public void AddChild(ITreeTableNode child)
        {
            _children.Add(child);
            // The index is looked up after the add; if the same child is added twice, IndexOf
            // returns the first position, not the new one.
            TreeTableModelEventArgs e = new TreeTableModelEventArgs(this, GetIndex(child), child);
            // _model must be set before any child is added; nodes built with the parameterless
            // constructor get it only when a parent adopts them through the AbstractTreeNode
            // overloads.
            _model.RaiseInserted(e);
        }

        /// <summary>
        /// index must lie between 0 and ChildCount, otherwise List.Insert throws.
        /// </summary>
        public void InsertChild(int index, AbstractTreeNode child)
        {
            child._model = _model;
            child._parent = this;
            _children.Insert(index, child);
            TreeTableModelEventArgs e = new TreeTableModelEventArgs(this, GetIndex(child), child);
            _model.RaiseInserted(e);
        }

        internal void RemoveChild(ITreeTableNode child)
        {
            // The index is taken before removal because the removed event needs the old position;
            // removing a node that is not a child raises no event.
            int childIndex = GetIndex(child);
            if (childIndex >= 0)
            {
                _children.Remove(child);
                TreeTableModelEventArgs e = new TreeTableModelEventArgs(this, childIndex, child);
                _model.RaiseRemoved(e);
            }
        }

        /// <summary>
        /// Returns whether this node as child nodes.
        /// </summary>	
        public bool HasChildren
        {
            get
            {
                return ChildCount > 0;
            }
        }

        /// <summary>
        /// Returns the amount of direct child nodes
        /// </summary>
        public int ChildCount
        {
            get
            {
                return _children.Count;
            }
        }

        /// <summary>
        /// Returns a child node.
        /// </summary>
        public ITreeTableNode GetChild(int nIndex)
        {
            // Throws for an index outside 0 to ChildCount - 1.
            return _children[nIndex];
        }

        /// <summary>
        /// Returns the index of the given child node
        /// </summary>
        public int GetIndex(ITreeTableNode node)
        {
            return _children.IndexOf(node);
        }

        /// <summary>
        /// Specifies if the column (column Index) is editable
        /// </summary>
        /// <param name="nColumnIndex"></param>
        /// <returns></returns>
        public virtual bool IsEditable(int nColumnIndex)
        {
            return false;
        }

        /// <summary>
        /// returns the parent node
        /// </summary>
        public ITreeTableNode Parent
        {
            get
            {
                return _parent;
            }
        }

        /// <summary>
        /// Does nothing, so callers see no reordering.
        /// </summary>
        public void SwapChildren(int nIndex1, int nIndex2)
        {
        }
    }
}
