/*
 * Holds view state that outlives a single CodeSpyView: the opened views, the loaded compiled
 * application sets and a lazy-load flag. ExpandedNode stores a tree of node labels that records
 * which tree nodes were expanded.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Views;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;

namespace PELTELOR.ElreVia.CodeSpy
{
    public sealed class PreservableData
    {
        internal PreservableData()
        {
            // Both lists start empty rather than null.
            OpenedViews = new List<IView>();
            LoadedCompiledApplicationSets = new List<LoadedCompiledApplicationSet>();
        }
        
        internal List<IView> OpenedViews
        {
            get;
            private set;
        }

        internal List<LoadedCompiledApplicationSet> LoadedCompiledApplicationSets
        {
            get;
            set;
        }

        internal bool LazyLoadFinished
        {
            get;
            set;
        }
    }

    /// <summary>
    /// A leaf node carries no child list; the list is created on the first AddChild, and ChildCount
    /// treats a missing list as zero.
    /// </summary>
    internal sealed class ExpandedNode
    {
        private string               _stNodeLabel;
        private List<ExpandedNode>   _lstChildNodes;

        internal ExpandedNode(string stNodeLabel)
        {
            _stNodeLabel = stNodeLabel;
        }

        internal void AddChild(ExpandedNode childNode)
        {
            if(this._lstChildNodes == null)
            {
                this._lstChildNodes = new List<ExpandedNode>();
            }
            this._lstChildNodes.Add(childNode);
        }

        internal string NodeLabel
        {
            get
            {
                return this._stNodeLabel;
            }
        }

        internal int ChildCount
        {
            get
            {
                if(this._lstChildNodes == null)
                {
                    return 0;
                }
                return this._lstChildNodes.Count;
            }
        }

        internal bool HasChildren
        {
            get
            {
                return 0 < ChildCount;
            }
        }

        /// <summary>
        /// An index outside 0 to ChildCount minus one returns null instead of throwing; for
        /// example, GetChild(0) on a leaf gives null.
        /// </summary>
        internal ExpandedNode GetChild(int iWhichChild)
        {
            ExpandedNode expandedNode = null;
            if(0 <= iWhichChild && iWhichChild < this.ChildCount)
            {
                expandedNode = this._lstChildNodes[iWhichChild];
            }
            return expandedNode;
        }
    }
}
