// Stands in for the host framework's TreeTableModelEventArgs.
using System;

namespace PELTELOR.ElreVia.Controls.Controls
{
	public class TreeTableModelEventArgs : EventArgs
	{
		public TreeTableModelEventArgs(ITreeTableNode parentNode, int nIndex, ITreeTableNode node)
		{
			ParentNode = parentNode;
			Index = nIndex;
			Node = node;
		}

		/// <summary>
		/// The parent of the node, or null for a root node.
		/// </summary>
		public ITreeTableNode ParentNode { get; }

		public int Index { get; }

		public ITreeTableNode Node { get; }

		public ITreeTableNode Parent => ParentNode;

		public ITreeTableNode Child => Node;
	}
}
