// Stands in for the host framework's TreeTableViewCancelEventArgs (a node of a TreeTableView is about to expand or collapse).
using System.ComponentModel;

namespace PELTELOR.ElreVia.Controls.Controls
{
	public class TreeTableViewCancelEventArgs : CancelEventArgs
	{
		public TreeTableViewCancelEventArgs(TreeTableViewNode node)
		{
			Node = node;
		}

		public TreeTableViewNode Node { get; private set; }
	}
}
