// Stands in for the host framework's TreeTableViewNode.
using System;

namespace PELTELOR.ElreVia.Controls.Controls
{
	public class TreeTableViewNode
	{
	}
}
