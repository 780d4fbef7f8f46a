/*
 * Builds the read-only, flat signal list of the add-signal dialog with two columns, SPN and name.
 * AddSignalNode wraps each database signal in a leaf SignalNode and adds it as a root row.
 * SortByColumn keeps the last sorted column and direction between calls and hands both to a new
 * SignalComparer for each sort.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DeviceEditorJ1939.DAOLayer;

namespace PELTELOR.ElreVia.DeviceEditorJ1939
{
    /// <remarks>
    /// Connects the signal list of the <see cref="AddSignalDialog"/> with its underlying
    /// TreeTableModel. The rows are <see cref="SignalNode"/> objects, one per database signal.
    /// </remarks>
    internal class SignalSelectModel : AbstractTreeTableModel
    {
        public SignalSelectModel(TreeTableView view)
        {
            View = view;
            // column name | hdralign | viewer | editor
            UnderlyingModel.AddColumn(Strings.SPN, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            UnderlyingModel.AddColumn(Strings.Name, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
        }

        public TreeTableView View { get; }

        public SignalNode AddSignalNode(Signal item)
        {
            SignalNode node = new SignalNode(item);
            UnderlyingModel.AddRootNode(node);
            return node;
        }

        /// <remarks>
        /// Sorts the rows by a column; clicking the same column again inverts the direction.
        /// </remarks>
        public void SortByColumn(int iColumnIndex)
        {
            // Worked through: the first click on column 1 finds -1 != 1, so the sort is ascending;
            // a second click on column 1 gives !true, so descending; a click on column 0 after
            // that is ascending again.
            _bAscending = _iSortedColumn != iColumnIndex || !_bAscending;
            UnderlyingModel.Sort(UnderlyingModel.Sentinel, false, new SignalComparer(iColumnIndex, _bAscending));
            // Stored only after sorting, so the next call compares against the column that was
            // just sorted.
            _iSortedColumn = iColumnIndex;
        }

        /// <summary>
        /// -1 matches no column, so the first click on any column sorts ascending.
        /// </summary>
        private int _iSortedColumn = -1;
        private bool _bAscending = true;
    }

    /// <remarks>
    /// One database signal in the signal list of the <see cref="AddSignalDialog"/>.
    /// </remarks>
    internal class SignalNode : ITreeTableNode
    {
        public const int COLUMN_SPN = 0;
        public const int COLUMN_NAME = 1;

        public SignalNode(Signal item)
        {
            ItemData = item;
        }

        public Signal ItemData { get; }

        /// <summary>
        /// Each row is a leaf, so the list has one level and nothing to expand.
        /// </summary>
        public int ChildCount => 0;

        public bool HasChildren => false;

        public ITreeTableNode Parent => null;

        public ITreeTableNode GetChild(int nIndex)
        {
            return null;
        }

        public int GetIndex(ITreeTableNode node)
        {
            return -1;
        }

        public object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case COLUMN_SPN:
                    // Shown as text, but SignalComparer orders by the number, so SPN 100 follows
                    // 99 rather than coming before it as text.
                    return ItemData.uiSPN.ToString();
                case COLUMN_NAME:
                    return ItemData.sName;
                default:
                    // Only the two columns added in the SignalSelectModel constructor exist.
                    throw new ArgumentOutOfRangeException(nameof(nColumnIndex));
            }
        }

        /// <summary>
        /// No column is editable, so SetValue is not expected to be called and throws if it is.
        /// </summary>
        public bool IsEditable(int nColumnIndex) => false;

        public void SetValue(int nColumnIndex, object value)
        {
            throw new NotSupportedException();
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {
            throw new NotSupportedException();
        }
    }

    /// <remarks>
    /// Orders signal rows by SPN (numerically) or by name.
    /// </remarks>
    internal class SignalComparer : IComparer
    {
        public SignalComparer(int iColumnIndex, bool bAscending)
        {
            _iColumn = iColumnIndex;
            _bAscending = bAscending;
        }

        public int Compare(object x, object y)
        {
            // The casts rely on every row being a SignalNode, which is the only kind AddSignalNode
            // adds.
            Signal m = ((SignalNode)x).ItemData;
            Signal n = ((SignalNode)y).ItemData;
            // Every column other than SPN sorts by name, ordinally and case-sensitively, so "Zeta"
            // comes before "alpha".
            int result = _iColumn == SignalNode.COLUMN_SPN ? m.uiSPN.CompareTo(n.uiSPN) : string.CompareOrdinal(m.sName, n.sName);
            return _bAscending ? result : -result;
        }

        private readonly int _iColumn;
        private readonly bool _bAscending;
    }
}
