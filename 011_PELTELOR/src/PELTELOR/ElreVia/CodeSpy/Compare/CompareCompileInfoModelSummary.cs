/*
 * Table model with three columns: a criterion and two information values. AddNode wraps each
 * triple in a SummaryNode and adds it as a root row. ExportColumnTitles writes the matching
 * header, and GetComparer supplies the sort comparer.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.CodeSpy.Common;

namespace PELTELOR.ElreVia.CodeSpy.Compare
{
    class CompareCompileInfoModelSummary : AbstractSortableExportableTableModel
    {
        /// <summary>
        /// The base is given three columns and three AddColumn calls follow; their order fixes the
        /// indices 0 to 2 noted beside them.
        /// </summary>
        internal CompareCompileInfoModelSummary(ICompareCompileInfoViewListener compareCompileInfoViewListener)
            : base(3)
        {
           
            // COLIDX_Criterion
            base.UnderlyingModel.AddColumn(Strings.ColumnCriterion_Title, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            // COLIDX_Information1
            base.UnderlyingModel.AddColumn(Strings.ColumnCompInfo1_Title, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            // COLIDX_Information2
            base.UnderlyingModel.AddColumn(Strings.ColumnCompInfo2_Title, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);


        }

        #region AbstractSortableExportableTableModel Members
        /// <summary>
        /// Every title, including the last, is followed by the delimiter, and no line terminator is
        /// written.
        /// </summary>
        internal override void ExportColumnTitles(StreamWriter sw, string stDelimiter)
        {
            string stLine = string.Empty;
            stLine += Strings.ColumnCriterion_Title + stDelimiter;
            stLine += Strings.ColumnCompInfo1_Title + stDelimiter;
            stLine += Strings.ColumnCompInfo2_Title + stDelimiter;

            sw.Write(stLine);
        }
        #endregion

        internal void AddNode(
            string stInformation, string stFile1, string stFile2
            , CompareCompileInfoModelSummary CompareCompileInfoModelSummary
            )
        {
            SummaryNode row = new SummaryNode(stInformation, stFile1, stFile2, CompareCompileInfoModelSummary);
            base.UnderlyingModel.AddRootNode(row);
        }

        #region IComparableTableModel Members
        /// <summary>
        /// Sorting goes through AggregatedComparer with the requested column index and direction;
        /// it breaks ties by column 0 unless the sort is by column 0 or 1.
        /// </summary>
        internal override IComparer GetComparer(int iSortByWhichColumn, bool bAscending)
        {
            return new AggregatedComparer(iSortByWhichColumn, bAscending);
        }
        #endregion
    }
}
