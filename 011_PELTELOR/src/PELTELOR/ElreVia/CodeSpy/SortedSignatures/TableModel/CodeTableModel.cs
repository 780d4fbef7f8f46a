/*
 * Defines the five-column table model for compiled signatures: Area, offset, size, signature and
 * library. It provides the comparer used for sorting and the header row used for export. The
 * column order is the same in the constructor, in ExportColumnTitles and in the widths
 * SortedSignaturesView sets by index.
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


    public sealed class CodeTableModel : AbstractSortableExportableTableModel
    {
        /// <summary>
        /// The 5 passed to the base must match the five AddColumn calls below.
        /// </summary>
        internal CodeTableModel()
            : base(5)
        {
            // Every column passes false for bReadOnly.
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

            base.UnderlyingModel.AddColumn(Strings.ColumnLibrary_Titel,
                HorizontalAlignment.Left,
                IconLabelTreeTableViewRenderer.NormalString,
                TextBoxTreeTableViewEditor.TextBox,
                false); // bReadOnly
        }

        /// <summary>
        /// Each signature goes in as a root node, so the table is a flat list.
        /// </summary>
        internal void AddNode(SignatureNode sigNode)
        {
            base.UnderlyingModel.AddRootNode(sigNode);
        }

        #region abstract methods

        /// <summary>
        /// Sorting by a column index uses a CodeComparer built with that index and direction.
        /// </summary>
        internal override IComparer GetComparer(int iSortByWhichColumn, bool bAscending)
        {
            return new CodeComparer(iSortByWhichColumn, bAscending);
        }


        /// <summary>
        /// Writes the header titles in column order, each followed by the delimiter, the last one
        /// too. No line break is written here.
        /// </summary>
        internal override void ExportColumnTitles(StreamWriter sw, string stDelimiter)
        {
            sw.Write(Strings.Area); sw.Write(stDelimiter);
            sw.Write(Strings.ColumnOffset); sw.Write(stDelimiter);
            sw.Write(Strings.Size); sw.Write(stDelimiter);
            sw.Write(Strings.ColumnSignature); sw.Write(stDelimiter);
            sw.Write(Strings.ColumnLibrary_Titel); sw.Write(stDelimiter);
        }

        #endregion
    }
}
