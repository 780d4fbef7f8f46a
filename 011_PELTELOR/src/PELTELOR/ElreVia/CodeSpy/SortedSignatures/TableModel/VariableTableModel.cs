/*
 * Defines the seven-column table model for variables: Area, offset, size, signature, variable,
 * library and additional info. It adds each VariableNode as a flat root row, sorts with a
 * VariableComparer and writes the same titles as an export header. The column order must stay the
 * same here, in ExportColumnTitles and in the seven widths SortedSignaturesView sets by index 0 to
 * 6, or the titles and widths will land on the wrong columns.
 */
namespace PELTELOR.ElreVia.CodeSpy.SortedSignatures.TableModel
{
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using System.Windows.Forms;

    using PELTELOR.ElreVia.CodeSpy.Common;
    using PELTELOR.ElreVia.CodeSpy.SortedSignatures;
    using PELTELOR.ElreVia.CodeSpy.SortedSignatures.Comparer;
    using PELTELOR.ElreVia.CodeSpy.SortedSignatures.Nodes;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Controls.Controls;


    public sealed class VariableTableModel : AbstractSortableExportableTableModel
    {
        /// <summary>
        /// The 7 passed to the base must match the seven AddColumn calls, each added with false for
        /// bReadOnly.
        /// </summary>
        internal VariableTableModel()
            : base(7)
        {

            base.UnderlyingModel.AddColumn(Strings.Area,
                HorizontalAlignment.Left,
                LabelTreeTableViewRenderer.NormalString,
                TextBoxTreeTableViewEditor.TextBox,
                false); // bReadOnly

            base.UnderlyingModel.AddColumn(Strings.ColumnOffset,
                HorizontalAlignment.Left,
                LabelTreeTableViewRenderer.NormalString,
                TextBoxTreeTableViewEditor.TextBox,
                false); // bReadOnly

            base.UnderlyingModel.AddColumn(Strings.Size,
                HorizontalAlignment.Right,
                LabelTreeTableViewRenderer.NormalString,
                TextBoxTreeTableViewEditor.TextBox,
                false); // bReadOnly

            base.UnderlyingModel.AddColumn(Strings.ColumnSignature,
                HorizontalAlignment.Left,
                IconLabelTreeTableViewRenderer.NormalString,
                TextBoxTreeTableViewEditor.TextBox,
                false); // bReadOnly

            base.UnderlyingModel.AddColumn(Strings.ColumnVariable,
                HorizontalAlignment.Left,
                IconLabelTreeTableViewRenderer.NormalString,
                TextBoxTreeTableViewEditor.TextBox,
                false); // bReadOnly
            
            base.UnderlyingModel.AddColumn(Strings.ColumnLibrary_Titel,
                HorizontalAlignment.Left,
                IconLabelTreeTableViewRenderer.NormalString,
                TextBoxTreeTableViewEditor.TextBox,
                false); // bReadOnly

            // The last column. The controller computes its text for each variable in
            // TryDeriveAdditionalInfo and passes it to the VariableNode.
            base.UnderlyingModel.AddColumn(Strings.ColumnAdditionalInfo,
                HorizontalAlignment.Left,
                LabelTreeTableViewRenderer.NormalString,
                TextBoxTreeTableViewEditor.TextBox,
                false); // bReadOnly
        }

        /// <summary>
        /// Each variable becomes a root node, so rows are not grouped under their signature.
        /// </summary>
        internal void AddNode(VariableNode varNode)
        {
            base.UnderlyingModel.AddRootNode(varNode);
        }

        #region abstract methods

        /// <summary>
        /// Sorting by a column index uses a VariableComparer built with that index and direction.
        /// </summary>
        internal override IComparer GetComparer(int iSortByWhichColumn, bool bAscending)
        {
            return new VariableComparer(iSortByWhichColumn, bAscending);
        }


        /// <summary>
        /// Writes the seven titles in column order, each followed by the delimiter, the last one
        /// too. It writes no line break.
        /// </summary>
        internal override void ExportColumnTitles(StreamWriter sw, string stDelimiter)
        {
            sw.Write(Strings.Area); sw.Write(stDelimiter);
            sw.Write(Strings.ColumnOffset); sw.Write(stDelimiter);
            sw.Write(Strings.Size); sw.Write(stDelimiter);
            sw.Write(Strings.ColumnSignature); sw.Write(stDelimiter);
            sw.Write(Strings.ColumnVariable); sw.Write(stDelimiter);
            sw.Write(Strings.ColumnLibrary_Titel); sw.Write(stDelimiter);
            sw.Write(Strings.ColumnAdditionalInfo); sw.Write(stDelimiter);
        }

        #endregion
    }
}
