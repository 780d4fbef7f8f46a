/*
 * Backs a tree table with one root row per ECU and four columns: the import flag, the name, the
 * description and the local-ECU flag. The constructor builds the rows from the ECU list sorted by
 * name. Each row writes edits straight into its Ecu and raises a change event. Sort reorders the
 * roots with a comparer on a column's string value. GetEcus returns only the ECUs still marked for
 * import, sets every signal's conversion flag from EnableSignalConversion, and orders the list by
 * preferred address.
 */
namespace PELTELOR.ElreVia.DeviceEditorJ1939.DBC.NetworkImport
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Forms;
    using PELTELOR.ElreVia.Controls.Controls;

    public class DbcContentSelectionModel : AbstractTreeTableModel
    {
        /// <summary>
        /// Column indices; they must match the order of the AddColumn calls in the constructor,
        /// because GetValue and SetValue switch on them.
        /// </summary>
        public const int ENABLE_IMPORT_COLUMN = 0;
        public const int NAME_COLUMN = 1;
        public const int DESCRIPTION_COLUMN = 2;
        public const int LOCAL_ECU_COLUMN = 3;

        internal SortOrder SortOrder { get; private set; }
        internal int SortColumn { get; private set; }
        private readonly List<EcuContentSelectionNode> _ecuNodes;
        public bool EnableSignalConversion { get; set; }

        public DbcContentSelectionModel(List<Ecu> ecus)
        {
            // Columns are added in index order: import, name, description, local ECU. Only the
            // description column passes false as the last argument, and SetValue ignores edits to
            // it.
            UnderlyingModel.AddColumn(ImportNetworkCommandStrings.Import, HorizontalAlignment.Left, CheckBoxTreeTableViewRenderer.CheckBoxWithReadOnly, MultiSelectCheckBoxTreeTableViewEditor.Instance, true);
            UnderlyingModel.AddColumn(ImportNetworkCommandStrings.Name, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, true);
            UnderlyingModel.AddColumn(ImportNetworkCommandStrings.Description, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            UnderlyingModel.AddColumn(ImportNetworkCommandStrings.LocalEcu, HorizontalAlignment.Left, CheckBoxTreeTableViewRenderer.CheckBoxWithReadOnly, MultiSelectCheckBoxTreeTableViewEditor.Instance, true);
            _ecuNodes = ecus.Select(ecu => new EcuContentSelectionNode(this, ecu)).ToList();
            // The initial order is ordinal by ECU name, so uppercase sorts before lowercase; for
            // example "Zeta" comes before "alpha".
            _ecuNodes.Sort((node1, node2) => string.CompareOrdinal(node1.Ecu.Name, node2.Ecu.Name));
            _ecuNodes.ForEach(node => UnderlyingModel.AddRootNode(node));
        }

        /// <summary>
        /// Records the requested column and order for later reads. When the order is None it sorts
        /// by name ascending instead, so clearing the sort restores the constructor's order rather
        /// than leaving the rows as they were.
        /// </summary>
        internal void Sort(int column, SortOrder order)
        {
            SortColumn = column;
            SortOrder = order;

            var tempSortOrder = SortOrder;
            var tempSortColumn = SortColumn;

            if (SortOrder == SortOrder.None)
            {
                tempSortColumn = NAME_COLUMN;
                tempSortOrder = SortOrder.Ascending;
            }

            // Only the root nodes are sorted; the rows have no children anyway.
            UnderlyingModel.Sort(null, recurse: false, comparer: new EcuContentSelectionComparer(tempSortColumn, tempSortOrder));
        }

        /// <summary>
        /// Changes the selected ECUs in place. Every signal in both the transmitted and the
        /// received groups gets EnableConversion from the model flag, so each call overwrites the
        /// values set by earlier calls.
        /// </summary>
        public List<Ecu> GetEcus()
        {
            var ecus = _ecuNodes.Where(node => node.Import).Select(node => node.Ecu).ToList();
            ecus.ForEach(ecu =>
            {
                ecu.TxParameterGroups.ForEach(pg => pg.SignalList.ForEach(signal => signal.EnableConversion = EnableSignalConversion));
                ecu.RxP2PParameterGroups.ForEach(pg => pg.SignalList.ForEach(signal => signal.EnableConversion = EnableSignalConversion));
            });
            // The result is ordered by preferred address ascending, whatever the table's current
            // sort; for example, addresses 0x80 and 0x03 come back as 0x03 then 0x80.
            ecus.Sort((x, y) => x.PreferredAddress.CompareTo(y.PreferredAddress));
            return ecus;
        }
    }

    /// <summary>
    /// A leaf row bound to one Ecu, with no children and no parent; new rows start marked for
    /// import.
    /// </summary>
    public class EcuContentSelectionNode : ITreeTableNode
    {
        private readonly ITreeTableModel _model;

        public Ecu Ecu { get; }

        public EcuContentSelectionNode(ITreeTableModel model, Ecu ecu)
        {
            _model = model;
            Ecu = ecu;
            Import = true;

            HasChildren = false;
            ChildCount = 0;
            Parent = null;
        }

        public bool Import { get; set; }

        public ITreeTableNode GetChild(int nIndex) => null;
        public int GetIndex(ITreeTableNode node) => -1;
        public bool IsEditable(int nColumnIndex) => true;

        /// <summary>
        /// Returns null for any column index outside the four defined ones.
        /// </summary>
        public object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case DbcContentSelectionModel.ENABLE_IMPORT_COLUMN:
                    return Import;
                case DbcContentSelectionModel.NAME_COLUMN:
                    return Ecu.Name;
                case DbcContentSelectionModel.DESCRIPTION_COLUMN:
                    return Ecu.Description;
                case DbcContentSelectionModel.LOCAL_ECU_COLUMN:
                    return Ecu.LocalEcu;
            }

            return null;
        }

        /// <summary>
        /// Casts the value directly, so the check-box columns need a bool and the name column needs
        /// a string. Unknown indices are ignored without raising an event. Each handled edit raises
        /// a change for this row's index under the sentinel root.
        /// </summary>
        public void SetValue(int nColumnIndex, object value)
        {
            switch (nColumnIndex)
            {
                case DbcContentSelectionModel.ENABLE_IMPORT_COLUMN:
                    Import = (bool) value;
                    _model.RaiseChanged(new TreeTableModelEventArgs(null, _model.Sentinel.GetIndex(this), this));
                    break;
                case DbcContentSelectionModel.NAME_COLUMN:
                    Ecu.Name = (string) value;
                    _model.RaiseChanged(new TreeTableModelEventArgs(null, _model.Sentinel.GetIndex(this), this));
                    break;
                case DbcContentSelectionModel.LOCAL_ECU_COLUMN:
                    Ecu.LocalEcu = (bool)value;
                    _model.RaiseChanged(new TreeTableModelEventArgs(null, _model.Sentinel.GetIndex(this), this));
                    break;
            }
        }

        public void SwapChildren(int nIndex1, int nIndex2) => throw new NotSupportedException();
        public bool HasChildren { get; }
        public int ChildCount { get; }
        public ITreeTableNode Parent { get; }
    }

    /// <summary>
    /// Orders rows by the string form of a column's value, so boolean columns put "False" before
    /// "True" ordinally.
    /// </summary>
    internal class EcuContentSelectionComparer : IComparer, IComparer<EcuContentSelectionNode>
    {
        private readonly int _sortColumn;
        private readonly SortOrder _sortOrder;

        internal EcuContentSelectionComparer(int sortColumn, SortOrder sortOrder)
        {
            _sortColumn = sortColumn;
            _sortOrder = sortOrder;
        }

        public int Compare(object x, object y)
        {
            var x1 = (EcuContentSelectionNode) x;
            var y1 = (EcuContentSelectionNode) y;

            return Compare(x1, y1);
        }

        public int Compare(EcuContentSelectionNode x, EcuContentSelectionNode y)
        {
            // A null row counts as equal to any other row.
            if (x == null || y == null)
                return 0;

            // A null value sorts before any string. Descending just negates the result; for
            // example, "A" against "B" is negative ascending and positive descending.
            var ret = string.Compare(x.GetValue(_sortColumn)?.ToString(), y.GetValue(_sortColumn)?.ToString(), StringComparison.Ordinal);
            if (_sortOrder == SortOrder.Descending)
                ret = -ret;

            return ret;
        }
    }
}
