// Stands in for the host framework's ITreeTableNode2: a tree table node with a tool tip per cell.
using System;

namespace PELTELOR.ElreVia.Controls.Controls
{
	public interface ITreeTableNode2 : ITreeTableNode
	{
		string GetToolTipText(int nColumnIndex);
	}
}
