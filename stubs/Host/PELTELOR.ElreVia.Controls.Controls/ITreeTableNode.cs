// Stands in for the host framework's ITreeTableNode.
using System;

namespace PELTELOR.ElreVia.Controls.Controls
{
	public interface ITreeTableNode
	{
	}
}
