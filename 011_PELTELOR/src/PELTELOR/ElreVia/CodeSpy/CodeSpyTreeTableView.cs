/*
 * Keeps the tree's expanded nodes across a model change. StoreState reads them from the
 * LanguageModelTableModel, unless SetExpansionState has already supplied a set. RestoreState
 * applies the stored set and clears that flag, so the next StoreState reads the model again.
 */
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.CodeSpy
{
    internal sealed class CodeSpyTreeTableView : PELTELOR.ElreVia.Controls.Controls.TreeTableView
    {
        private ExpandedNode[] _expandedRootNodes;
        private bool _bExpansionStateFromPerspectiveSwitchAvailable;

        internal ExpandedNode[] StoreState()
        {
            // A set passed in through SetExpansionState is returned unchanged, not replaced by the
            // current model's state.
            if (!_bExpansionStateFromPerspectiveSwitchAvailable)
            {
                _expandedRootNodes = null;
                LanguageModelTableModel treeTableModel = this.Model as LanguageModelTableModel;
                
                if (treeTableModel != null)
                {
                    _expandedRootNodes = treeTableModel.GetExpandedNodes();
                }
            }
            return _expandedRootNodes;
        }

        internal void RestoreState()
        {
            LanguageModelTableModel treeTableModel = this.Model as LanguageModelTableModel;

            if (_expandedRootNodes != null)
            {
                // If the model is not a LanguageModelTableModel, nothing is expanded, but the flag
                // is still cleared below.
                treeTableModel?.ExpandNodes(_expandedRootNodes);
            }
            _bExpansionStateFromPerspectiveSwitchAvailable = false;
        }

        internal void SetExpansionState(ExpandedNode[] expandedNodes)
        {
            _expandedRootNodes = expandedNodes;
            _bExpansionStateFromPerspectiveSwitchAvailable = true;
        }
    }
}
