// Stands in for the host framework's TreeTableViewEditEventArgs.
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Controls.Controls
{
	public class TreeTableViewEditEventArgs : EventArgs
	{
		public TreeTableViewEditEventArgs()
		{
		}

		public TreeTableViewEditEventArgs(TreeTableViewNode node, int nColumnIndex)
		{
			Node = node;
			ColumnIndex = nColumnIndex;
		}

		public bool Cancel { get; set; }

		public TreeTableViewNode Node { get; }

		public int ColumnIndex { get; }
	}
}
