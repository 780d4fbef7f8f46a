/*
 * Defines a seven-column table model for aggregated code-size sums. The constructor registers the
 * columns with the underlying tree-table model, and ExportColumnTitles writes the matching header
 * for CSV export. Both list the titles in the same order, so a column added in one place must be
 * added in the other to keep exported headers aligned with the row values. Name columns are
 * left-aligned and the size, delta and percent columns right-aligned, and all use the plain label
 * renderer.
 */
using System.Windows.Forms;
using System.IO;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.CodeSpy.Common;

namespace PELTELOR.ElreVia.CodeSpy.Compare
{
	/// <summary>
	/// Implementiert das TableModel für die aggregierten Codesizesummen
	/// </summary>
    internal class CompareCompileInfoModelAggregated : AbstractSortableExportableTableModel
	{
        /// <summary>
        /// The 7 passed to the base constructor equals the number of AddColumn calls below.
        /// </summary>
        internal CompareCompileInfoModelAggregated(ICompareCompileInfoViewListener comparer) :
            base(7)
        {
            UnderlyingModel.AddColumn(Strings.ColumnLibContPOU_Title,HorizontalAlignment.Left,LabelTreeTableViewRenderer.NormalString,TextBoxTreeTableViewEditor.TextBox,false);
            UnderlyingModel.AddColumn(Strings.ColumnVersionLibContPOU_Title,HorizontalAlignment.Left,LabelTreeTableViewRenderer.NormalString,TextBoxTreeTableViewEditor.TextBox,false);
            UnderlyingModel.AddColumn(Strings.ColumnCodesize_Title,HorizontalAlignment.Left,LabelTreeTableViewRenderer.NormalString,TextBoxTreeTableViewEditor.TextBox,false);
            UnderlyingModel.AddColumn(Strings.ColumnCodesizeCompCont1_Title,HorizontalAlignment.Right,LabelTreeTableViewRenderer.NormalString,TextBoxTreeTableViewEditor.TextBox,false);
            UnderlyingModel.AddColumn(Strings.ColumnCodesizeCompCont2_Title,HorizontalAlignment.Right,LabelTreeTableViewRenderer.NormalString,TextBoxTreeTableViewEditor.TextBox,false);
            UnderlyingModel.AddColumn(Strings.ColumnDelta_Title,HorizontalAlignment.Right,LabelTreeTableViewRenderer.NormalString,TextBoxTreeTableViewEditor.TextBox,false);
            UnderlyingModel.AddColumn(Strings.ColumnPercent_Title,HorizontalAlignment.Right,LabelTreeTableViewRenderer.NormalString,TextBoxTreeTableViewEditor.TextBox,false);
		}

        /// <summary>
        /// Gibt die Spaltentitel dieses <c>CompareCompileInfoModelAggregated</c> in den 
        /// übergebenen StreamWriter im CSV-Format aus 
        /// </summary>
        /// <param name="sw">Der StreamWriter in den die Spaltentitel ausgegeben werden</param>
        /// <param name="stDelimiter">Das Trennzeichen, mit dem die Daten in den 
        /// StreamWriter geschrieben werden</param>
        internal override void ExportColumnTitles(StreamWriter sw, string stDelimiter){
            // Every title, the last included, is followed by the delimiter, so the header ends
            // with one. Nothing else is written, so no line break comes from this method.
            string exportString = string.Empty;
            exportString += Strings.ColumnLibContPOU_Title;
            exportString += stDelimiter;
            exportString += Strings.ColumnVersionLibContPOU_Title;
            exportString += stDelimiter;
            exportString += Strings.ColumnCodesize_Title;
            exportString += stDelimiter;
            exportString += Strings.ColumnCodesizeCompCont1_Title;
            exportString += stDelimiter;
            exportString += Strings.ColumnCodesizeCompCont2_Title;
            exportString += stDelimiter;
            exportString += Strings.ColumnDelta_Title;
            exportString += stDelimiter;
            exportString += Strings.ColumnPercent_Title;
            exportString += stDelimiter;
            sw.Write(exportString);
          }
	}
}
