// Stands in for the host framework's ITreeTableViewEditor.
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.Controls
{
	public interface ITreeTableViewEditor
	{
		/// <summary>
		/// Starts the edit of a cell: the control the view shows over the cell, or null when the cell is not edited; with bEditComplete
		/// set the view accepts the edit at once.
		/// </summary>
		Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete);

		/// <summary>
		/// The value that the edit in the control gives the cell.
		/// </summary>
		object AcceptEdit(TreeTableViewNode node, Control control);

		bool OneClickEdit(TreeTableViewNode node, int nColumnIndex);
	}
}
