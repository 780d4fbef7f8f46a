/*
 * Hosts a tree table with clickable headers that fills the control. Init hands a changed signature
 * to a new controller, the table model arrives through DisplayModel, and header clicks are passed
 * to the controller as column indexes.
 */
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.CodeSpy.Compare
{
    /// <summary>
    /// Shows the variables that changed between the two compile infos of a changed signature;
    /// a click on a column header sorts by that column.
    /// </summary>
    public class ChangedVariablesView : UserControl, IChangedVariablesModelListener
    {
        private readonly TreeTableView _ttvChangedVariables;
        private IChangedVariablesViewListener _listener;

        public ChangedVariablesView()
        {
            _ttvChangedVariables = new TreeTableView();
            _ttvChangedVariables.Dock = DockStyle.Fill;
            _ttvChangedVariables.HeaderStyle = ColumnHeaderStyle.Clickable;
            _ttvChangedVariables.ColumnClick += _ttvChangedVariables_ColumnClick;
            Controls.Add(_ttvChangedVariables);
        }

        internal void Init(ChangedSignature changedSignature)
        {
            // Each call makes a new controller bound to this view and replaces any earlier one, so
            // later header clicks go to the newest controller.
            _listener = new ChangedVariablesController(this);
            _listener.DetermineTableModel(changedSignature);
        }

        public void DisplayModel(CompareCompileInfoModelChangedVariables model)
        {
            _ttvChangedVariables.Model = model;
        }

        private void _ttvChangedVariables_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            // Until Init runs the listener is still null, so header clicks are ignored.
            if (_listener != null)
                _listener.Sort(e.Column);
        }
    }
}
