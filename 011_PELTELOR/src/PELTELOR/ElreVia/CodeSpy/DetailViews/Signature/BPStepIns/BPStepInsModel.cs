/*
 * Defines the two-column name/path table that the step-in controller fills, with title export and
 * sorting. Rows are added flat as root nodes, and comparisons are delegated to BPComparer.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.CodeSpy.Common;
using PELTELOR.ElreVia.Controls.Controls;
using System.Windows.Forms;
using System.Collections;
using System.IO;

namespace PELTELOR.ElreVia.CodeSpy.DetailViews.Signature.BPStepIns
{
	public class BPStepInsModel : AbstractSortableExportableTableModel
    {
        #region constructors

        /// <summary>
        /// The 2 passed to the base equals the number of columns added below.
        /// </summary>
        public BPStepInsModel() : base(2)
        {
            this.UnderlyingModel.AddColumn(Strings.ColumnName_Titel, HorizontalAlignment.Left, IconTreeTableViewRenderer.Renderer, TextBoxTreeTableViewEditor.TextBox, false);
            this.UnderlyingModel.AddColumn(Strings.FindSignaturePath, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
        }

        #endregion constructors

        #region methods

        internal void AddNode(BPStepInsNode node)
        {
            this.UnderlyingModel.AddRootNode(node);
        }

        /// <summary>
        /// Each title is followed by the delimiter, the last one included, and no line break is
        /// written here.
        /// </summary>
        internal override void ExportColumnTitles(StreamWriter sw, string stDelimiter)
        {
            string stRow = string.Empty;
            stRow += Strings.ColumnName_Titel;
            stRow += stDelimiter;
            stRow += Strings.FindSignaturePath;
            stRow += stDelimiter;

            sw.Write(stRow);
        }

        internal override IComparer GetComparer(int iSortByWhichColumn, bool bAscending)
        {
            return new PELTELOR.ElreVia.CodeSpy.FindSignature.BPComparer(iSortByWhichColumn, bAscending);
        }

        #endregion methods
	}
}
