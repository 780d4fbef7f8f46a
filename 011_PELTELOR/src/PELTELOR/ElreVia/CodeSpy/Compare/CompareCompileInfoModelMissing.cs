/*
 * Table model listing POUs with their library and code size in three columns. AddNode wraps each
 * entry in a MissingNode and adds it as a root row. ExportColumnTitles writes the header that
 * matches MissingNode.ExportNodeValues, and GetComparer supplies the comparer used for sorting.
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
    class CompareCompileInfoModelMissing : AbstractSortableExportableTableModel
    {
        /// <summary>
        /// The base is given three columns and three AddColumn calls follow; their order fixes
        /// indices 0 to 2, matching MissingNode's COLIDX constants.
        /// </summary>
        internal CompareCompileInfoModelMissing(ICompareCompileInfoViewListener compareCompileInfoViewListener)
            : base(3)
        {
           
            // COLIDX_POU
            base.UnderlyingModel.AddColumn(Strings.ColumnPOU_Titel, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            // COLIDX_LIB
            base.UnderlyingModel.AddColumn(Strings.ColumnLibrary_Titel, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            // COLIDX_CODES
            base.UnderlyingModel.AddColumn(Strings.ColumnCodeSize_Title, HorizontalAlignment.Right, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);

        }

        #region AbstractSortableExportableTableModel Members
        /// <summary>
        /// Titles follow the same order and trailing-delimiter layout as
        /// MissingNode.ExportNodeValues, so the header and the rows line up.
        /// </summary>
        internal override void ExportColumnTitles(StreamWriter sw, string stDelimiter)
        {
            string stLine = string.Empty;
            stLine += Strings.ColumnPOU_Titel + stDelimiter;
            stLine += Strings.ColumnLibrary_Titel + stDelimiter;
            stLine += Strings.ColumnCodeSize_Title + stDelimiter;
            sw.Write(stLine);
        }
        #endregion

        internal void AddNode(string stPOU, string stLib, int iCodeSize, CompareCompileInfoModelMissing CompareCompileInfoModelMissing)
        {
            MissingNode row = new MissingNode(stPOU, stLib, iCodeSize, CompareCompileInfoModelMissing);
            base.UnderlyingModel.AddRootNode(row);
        }

        #region IComparableTableModel Members
        /// <summary>
        /// A new comparer is created for every request, carrying the requested column index and
        /// direction.
        /// </summary>
        internal override IComparer GetComparer(int iSortByWhichColumn, bool bAscending)
        {
            return new MissingComparer(iSortByWhichColumn, bAscending);
        }
        #endregion
    }
}
