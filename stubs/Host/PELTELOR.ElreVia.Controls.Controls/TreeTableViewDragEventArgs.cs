// Stands in for the host framework's TreeTableViewDragEventArgs: the row that the user starts to drag.
using System;

namespace PELTELOR.ElreVia.Controls.Controls
{
	public class TreeTableViewDragEventArgs : EventArgs
	{
		public TreeTableViewDragEventArgs(TreeTableViewNode node)
		{
			Node = node;
		}

		public TreeTableViewNode Node { get; }
	}
}
