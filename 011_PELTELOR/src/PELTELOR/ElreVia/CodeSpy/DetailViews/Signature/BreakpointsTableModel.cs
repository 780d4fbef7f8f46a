/*
 * Defines the eight-column breakpoint table, with title export and sorting through
 * BreakpointComparer. Seven plain text columns are followed by one column of step-in successors
 * that uses the multi-link renderer and editor. Rows are added flat as root nodes.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.CodeSpy.Common;
using System.Windows.Forms;
using System.Collections;
using System.IO;

namespace PELTELOR.ElreVia.CodeSpy.DetailViews.Signature
{
	public class BreakpointsTableModel : AbstractSortableExportableTableModel
	{
		/// <summary>
		/// The 8 passed to the base equals the number of columns added below.
		/// </summary>
		internal BreakpointsTableModel() : base(8)
		{
			this.UnderlyingModel.AddColumn(Strings.BreakpointsBPIndex, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
			this.UnderlyingModel.AddColumn(Strings.BreakpointsCodeOffset, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
			this.UnderlyingModel.AddColumn(Strings.BreakpointsSPPos, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
			this.UnderlyingModel.AddColumn(Strings.BreakpointsSPOffset, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
			this.UnderlyingModel.AddColumn(Strings.BreakpointsLength, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
			this.UnderlyingModel.AddColumn(Strings.BreakpointsAssemblySuccessors, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
			this.UnderlyingModel.AddColumn(Strings.BreakpointsSuccessors, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);

            // Only this column passes true for the last argument and uses the link renderer and
            // editor.
            this.UnderlyingModel.AddColumn(Strings.BreakpointsStepInSuccessors, HorizontalAlignment.Left, MultiLinkLabelTreeTableViewRendererEditor.Renderer, MultiLinkLabelTreeTableViewRendererEditor.Editor, true);
		}

		internal void AddNode(ITreeTableNode node)
		{
			// Every node goes in at root level, so the table stays flat.
			this.UnderlyingModel.AddRootNode(node);
		}

		/// <summary>
		/// Titles are written in the same order as the columns were added. Each is followed by the
		/// delimiter, the last one included, and no line break is written.
		/// </summary>
		internal override void ExportColumnTitles(StreamWriter sw, string stDelimiter)
		{
			string stRow = string.Empty;
			stRow += Strings.BreakpointsBPIndex;
			stRow += stDelimiter;
			stRow += Strings.BreakpointsCodeOffset;
			stRow += stDelimiter;
			stRow += Strings.BreakpointsSPPos;
			stRow += stDelimiter;
			stRow += Strings.BreakpointsSPOffset;
			stRow += stDelimiter;
			stRow += Strings.BreakpointsLength;
			stRow += stDelimiter;
			stRow += Strings.BreakpointsAssemblySuccessors;
			stRow += stDelimiter;
			stRow += Strings.BreakpointsSuccessors;
			stRow += stDelimiter;
			stRow += Strings.BreakpointsStepInSuccessors;
			stRow += stDelimiter;

			sw.Write(stRow);
		}

		internal override IComparer GetComparer(int iSortByWhichColumn, bool bAscending)
		{
			// Sorting is done by BreakpointComparer for the given column index and direction.
			return new BreakpointComparer(iSortByWhichColumn, bAscending);
		}
	}
}
