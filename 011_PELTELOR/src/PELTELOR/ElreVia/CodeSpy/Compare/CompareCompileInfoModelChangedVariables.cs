/*
 * Holds the table of changed variables from a compile comparison, with five sortable, exportable
 * columns: name, type, old value, new value and kind of change. Each ChangedVar becomes one
 * ChangedVariableNode root row. Sorting goes through ChangedVariableComparer, and the CSV header
 * repeats the column titles in the same order.
 */
using System.IO;
using System.Windows.Forms;
using System.Collections;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.CodeSpy.Common;

namespace PELTELOR.ElreVia.CodeSpy.Compare
{
    public class CompareCompileInfoModelChangedVariables : AbstractSortableExportableTableModel
    {
        /// <summary>
        /// The 5 sizes the base sort state array and has to match the five AddColumn calls below. A
        /// column added beyond that count would be ignored by SortByColumn.
        /// </summary>
        internal CompareCompileInfoModelChangedVariables()
            : base(5)
        {
            UnderlyingModel.AddColumn(Strings.ChangedSignatureName, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            UnderlyingModel.AddColumn(Strings.ChangedSignatureType, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            UnderlyingModel.AddColumn(Strings.ChangedSignatureOldValue, HorizontalAlignment.Right, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            UnderlyingModel.AddColumn(Strings.ChangedSignatureNewValue, HorizontalAlignment.Right, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            UnderlyingModel.AddColumn(Strings.ChangedSignatureChangeType, HorizontalAlignment.Right, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
        }
        /// <summary>
        /// Titles are written in the constructor's column order, and each title, the last included,
        /// is followed by the delimiter. ExportColumns then ends the header line.
        /// </summary>
        internal override void ExportColumnTitles(System.IO.StreamWriter sw, string stDelimiter)
        {
            string value = string.Empty;
            value += Strings.ChangedSignatureName;
            value += stDelimiter;
            value += Strings.ChangedSignatureType;
            value += stDelimiter;
            value += Strings.ChangedSignatureOldValue;
            value += stDelimiter;
            value += Strings.ChangedSignatureNewValue;
            value += stDelimiter;
            value += Strings.ChangedSignatureChangeType;
            value += stDelimiter;
            sw.Write(value);
        }
        /// <summary>
        /// Each call adds exactly one root row. The model passed in is handed to the new node as
        /// is.
        /// </summary>
        internal void AddNode(ChangedVar changedVariable, CompareCompileInfoModelChangedVariables CompareCompileInfoModelMissing)
        {
            ChangedVariableNode rootNode = new ChangedVariableNode(changedVariable, CompareCompileInfoModelMissing);
            UnderlyingModel.AddRootNode(rootNode);
        }

        /// <summary>
        /// SortByColumn calls this with either the toggled or the requested direction, and the
        /// comparer is applied to the rows below the sentinel.
        /// </summary>
        internal override System.Collections.IComparer GetComparer(int iSortByWhichColumn, bool bAscending)
        {
            return new ChangedVariableComparer(iSortByWhichColumn, bAscending);
        }
    }
}
