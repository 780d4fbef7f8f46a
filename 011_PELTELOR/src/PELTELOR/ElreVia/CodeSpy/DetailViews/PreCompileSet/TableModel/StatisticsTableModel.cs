/*
 * Model for a two-column statistics table of type and count. The constructor adds the columns in
 * the order of StatisticsNode's column indexes. Nodes are added as root nodes, so the table is
 * flat. Sorting uses StatisticsComparer, and export writes titles in the same delimiter layout as
 * the node rows.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.CodeSpy.Common;
using PELTELOR.ElreVia.CodeSpy.DetailViews.PreCompileSet.Nodes;
using PELTELOR.ElreVia.CodeSpy.DetailViews.PreCompileSet.Comparer;

namespace PELTELOR.ElreVia.CodeSpy.DetailViews.PreCompileSet.TableModel
{
    /// <summary>
    ///		Tablemodel for the statistic view.
    /// </summary>
    internal class StatisticsTableModel : AbstractSortableExportableTableModel
    {       
        /// <summary>
        /// The first column added gets index 0 (COLIDX_TYPE) and the second gets index 1
        /// (COLIDX_COUNT).
        /// </summary>
        internal StatisticsTableModel() : base(2)
        {
            this.UnderlyingModel.AddColumn(Strings.ColumnStatisticsType_Title, HorizontalAlignment.Left, IconLabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            // This column uses a plain label renderer because StatisticsNode returns an Int32, not
            // icon cell data.
            this.UnderlyingModel.AddColumn(Strings.ColumnStatisticsCount_Title, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
        }

        internal override void ExportColumnTitles(StreamWriter sw, String stDelimiter)
        {
            String st = String.Empty;
            st += Strings.ColumnStatisticsType_Title;
            st += stDelimiter;
            st += Strings.ColumnStatisticsCount_Title;
            // The trailing delimiter matches StatisticsNode.ExportNodeValues, so the title row
            // lines up with the data rows.
            st += stDelimiter;

            sw.Write(st);
        }

        /// <summary>
        ///		Adds a node.
        /// </summary>
        /// <param name="node">statistics node</param>
        internal void AddNode(StatisticsNode node)
        {
            this.UnderlyingModel.AddRootNode(node);
        }
	
		internal override System.Collections.IComparer GetComparer(int iSortByWhichColumn, bool bAscending)
		{	
			// When sorting on count, equal counts fall back to type ascending; an unknown column
			// throws only when Compare runs.
			return new StatisticsComparer(iSortByWhichColumn, bAscending);		
		}
    }
}
