/*
 * Hosts one tree-table view over a segments table model and, on each selection change, passes the
 * first selected node's index to the registered listener, or -1 when nothing is selected.
 */
using System;

using System.Windows.Forms;

using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.CodeSpy.DetailViews.CompiledApplicationSet
{
    public partial class Segments : UserControl {
        #region members
        /// <summary>
        /// Stays null until SetListener is called; until then selection changes are ignored.
        /// </summary>
        private ISegmentsControlListener _listener;
        #endregion

        public Segments() {
            InitializeComponent();
        }

        internal void        SetTableModel(MemSettingsSegmentsTableModel tableModel) {
            _ttvSegments.Model = tableModel;
        }

        internal void        SetListener(ISegmentsControlListener listener) {
            _listener = listener;
        }


        private void        _ttvSegments_SelectionChanged(object sender, EventArgs e) {
            // index of the first selected node
            int nSelectedNode = -1;
            // Only the first selected node counts, since the view is created with MultiSelect off.
            if (_ttvSegments.SelectedNodes != null  &&  _ttvSegments.SelectedNodes.Count > 0) {
                nSelectedNode = _ttvSegments.SelectedNodes[0].Index;
            }
            if (_listener != null)
                _listener.SetGapNodes(nSelectedNode);
        }

    }
}
