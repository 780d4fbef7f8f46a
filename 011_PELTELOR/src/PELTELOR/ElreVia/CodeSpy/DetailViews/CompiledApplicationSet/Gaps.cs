/*
 * A user control filled by one tree table view. Its owner swaps in a gaps table model and shows or
 * hides the table.
 */
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.CodeSpy.DetailViews.CompiledApplicationSet
{
    /// <summary>
    /// Lists the gaps of the segment chosen in <see cref="Segments"/>.
    /// </summary>
    public class Gaps : UserControl {
        private TreeTableView _ttvGaps;

        public Gaps() {
            _ttvGaps = new TreeTableView();
            _ttvGaps.Dock = DockStyle.Fill;
            _ttvGaps.Name = "_ttvGaps";
            Controls.Add(_ttvGaps);
        }

        internal void        SetTableModel(MemSettingsGapsTableModel tableModel) {
            _ttvGaps.Model = tableModel;
        }

        /// <summary>
        /// Hides only the table, not this control.
        /// </summary>
        internal void        SetVisible(bool bVisible) {
            _ttvGaps.Visible = bVisible;
        }
    }
}
