/*
 * Table model for the changed-POU list, with five columns: POU, library, old size, new size and
 * delta. Their order matches the ChangedNode column indices. AddNode wraps each ChangedSignature
 * in a ChangedNode root row, ExportColumnTitles writes the export header, and GetComparer hands
 * sorting to ChangedComparer. The controller creates a fresh instance on every refresh of the
 * changed table and lets NodesChangedComparison fill it.
 */
using System.IO;
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.CodeSpy.Common;

namespace PELTELOR.ElreVia.CodeSpy.Compare
{
	/// <summary>
	/// Implementiert das TableModel der Tabelle zur Darstellung der geaenderten Bausteine.
	/// </summary>
	public class CompareCompileInfoModelChanged : AbstractSortableExportableTableModel
	{
		/// <summary>
		/// base(5) equals the five columns added below. Their order must stay in line with
		/// ChangedNode's COLIDX constants, because GetValue answers by index.
		/// </summary>
		internal CompareCompileInfoModelChanged(ICompareCompileInfoViewListener compareCompileInfoViewListener)
            : base(5) 
        {
            UnderlyingModel.AddColumn(Strings.ColumnPOU_Titel,HorizontalAlignment.Left,LabelTreeTableViewRenderer.NormalString,TextBoxTreeTableViewEditor.TextBox,false);
            UnderlyingModel.AddColumn(Strings.ColumnLibContPOU_Title,HorizontalAlignment.Left,LabelTreeTableViewRenderer.NormalString,TextBoxTreeTableViewEditor.TextBox,false);
            UnderlyingModel.AddColumn(Strings.ColumnCodesizeCompCont1_Title,HorizontalAlignment.Right,LabelTreeTableViewRenderer.NormalString,TextBoxTreeTableViewEditor.TextBox,false);
            UnderlyingModel.AddColumn(Strings.ColumnCodesizeCompCont2_Title,HorizontalAlignment.Right,LabelTreeTableViewRenderer.NormalString,TextBoxTreeTableViewEditor.TextBox,false);
            UnderlyingModel.AddColumn(Strings.ColumnDelta_Title,HorizontalAlignment.Right,LabelTreeTableViewRenderer.NormalString,TextBoxTreeTableViewEditor.TextBox,false);
		}
		
		/// <summary>
		/// Gibt die Spaltentitel dieses <c>CompareCompileInfoModelChanged</c> in den 
		/// übergebenen StreamWriter im CSV-Format aus 
		/// </summary>
		/// <param name="sw">Der StreamWriter in den die Spaltentitel ausgegeben werden</param>
		/// <param name="stDelimiter">Das Trennzeichen, mit dem die Daten in den 
		/// StreamWriter geschrieben werden</param>
		internal override void ExportColumnTitles(StreamWriter sw, string stDelimiter){
			// Each title is followed by the delimiter, the last included, which matches
			// ChangedNode.ExportNodeValues because it also ends each row fragment with one.
			string exportString = string.Empty;
			exportString += Strings.ColumnPOU_Titel;
			exportString += stDelimiter;
			exportString += Strings.ColumnLibContPOU_Title;
			exportString += stDelimiter;
			exportString += Strings.ColumnCodesizeCompCont1_Title;
			exportString += stDelimiter;
			exportString += Strings.ColumnCodesizeCompCont2_Title;
			exportString += stDelimiter;
			exportString += Strings.ColumnDelta_Title;
			exportString += stDelimiter;
			sw.Write(exportString);
		}
	
        /// <summary>
        /// The model argument is stored in the node. Each node becomes a root row, so the table
        /// stays flat.
        /// </summary>
        internal void AddNode(ChangedSignature changedSig, CompareCompileInfoModelChanged CompareCompileInfoModelMissing) {
            ChangedNode node = new ChangedNode(changedSig, CompareCompileInfoModelMissing);
			UnderlyingModel.AddRootNode(node);
        }

        /// <summary>
        /// Each call builds a new comparer for the requested column and direction.
        /// </summary>
        internal override System.Collections.IComparer GetComparer(int iSortByWhichColumn, bool bAscending) {
            return new ChangedComparer(iSortByWhichColumn, bAscending);
        }
    }
}
