/*
 * Table model for the per-library code-size sums of two compile contexts. The constructor
 * registers seven columns, and AddNode turns each precomputed library comparison into an
 * AggregatedNode root row. GetComparer hands sorting to AggregatedComparer.
 * CompileContextComparison.DumpAggregatedCodeSizeSums calls AddNode once per library pair. The
 * same-version column uses a check-mark renderer and the percentage column a percentage renderer,
 * so those cells hold a bool and a double rather than text.
 */
using System.Collections;
using System.IO;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.CodeSpy.Common;

namespace PELTELOR.ElreVia.CodeSpy.Compare
{
    class CompareCompileInfoModelAggregated : AbstractSortableExportableTableModel
    {
        private string _strOutputString = string.Empty;

        /// <summary>
        /// The COLIDX_ comments name the index each column gets from its position in this sequence.
        /// The 7 passed to the base equals the number of columns added.
        /// </summary>
        internal CompareCompileInfoModelAggregated(ICompareCompileInfoViewListener compareCompileInfoViewListener)
            : base(7)
        {
           
            // COLIDX_PROJLIB1
            base.UnderlyingModel.AddColumn(Strings.ColumnLibProject1_Title, System.Windows.Forms.HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            // COLIDX_PROJLIB2
            base.UnderlyingModel.AddColumn(Strings.ColumnLibProject2_Title, System.Windows.Forms.HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            // COLIDX_SAMEVERSION
            base.UnderlyingModel.AddColumn(Strings.ColumnSameVersion_Title, System.Windows.Forms.HorizontalAlignment.Left, CheckMarkTreeTableViewRenderer.Renderer, TextBoxTreeTableViewEditor.TextBox, false);
            // COLIDX_CODESIZE1
            base.UnderlyingModel.AddColumn(Strings.ColumnCodeSize1_Title, System.Windows.Forms.HorizontalAlignment.Right, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            // COLIDX_CODESIZE2
            base.UnderlyingModel.AddColumn(Strings.ColumnCodeSize2_Title, System.Windows.Forms.HorizontalAlignment.Right, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            // COLIDX_DELTA
            base.UnderlyingModel.AddColumn(Strings.ColumnDelta_Title, System.Windows.Forms.HorizontalAlignment.Right, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            // COLIDX_PERCENTAGE
            base.UnderlyingModel.AddColumn(Strings.ColumnPercentage_Title, System.Windows.Forms.HorizontalAlignment.Right, PercentageTreeTableViewRenderer.Renderer, TextBoxTreeTableViewEditor.TextBox, false);


        }

        #region AbstractSortableExportableTableModel Members
        /// <summary>
        /// Titles follow the constructor's column order. Unlike the other models' headers, the last
        /// title is appended without a trailing delimiter.
        /// </summary>
        internal override void ExportColumnTitles(StreamWriter sw, string stDelimiter)
        {
           
            string stLine = string.Empty;
            stLine += Strings.ColumnLibProject1_Title + stDelimiter;
            stLine += Strings.ColumnLibProject2_Title + stDelimiter;
            stLine += Strings.ColumnSameVersion_Title + stDelimiter;
            stLine += Strings.ColumnCodeSize1_Title + stDelimiter;
            stLine += Strings.ColumnCodeSize2_Title + stDelimiter;
            stLine += Strings.ColumnDelta_Title + stDelimiter;
            stLine += Strings.ColumnPercentage_Title;

            sw.Write(stLine);
        }
        #endregion

        /// <summary>
        /// Delta and percentage are stored as given, not recomputed. The caller computes delta as
        /// size2 minus size1 and the percentage relative to size1, and passes the model itself as
        /// the last argument, which is handed on to the node.
        /// </summary>
        internal void AddNode(
            string stLibProj1, string stLibProj2, bool bSameVersion, int iCodeSize1
            , int iCodeSize2, int iDelta, double dPercentage
            , CompareCompileInfoModelAggregated CompareCompileInfoModelAggregated
            )
        {
            AggregatedNode row = new AggregatedNode(stLibProj1, stLibProj2, bSameVersion, iCodeSize1, iCodeSize2, iDelta, dPercentage, CompareCompileInfoModelAggregated);
            // Every row is added at root level, so the table stays flat.
            base.UnderlyingModel.AddRootNode(row);
        }

        #region IComparableTableModel Members
        /// <summary>
        /// Each sort request gets a new comparer that carries the column and the direction.
        /// </summary>
        internal override IComparer GetComparer(int iSortByWhichColumn, bool bAscending)
        {
            return new AggregatedComparer(iSortByWhichColumn, bAscending);
        }
        #endregion
    }
}
