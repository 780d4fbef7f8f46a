// Stands in for the host framework's TreeTableViewNodeCollection: the rows of a tree table view, such as its selected ones.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Controls.Controls
{
	public class TreeTableViewNodeCollection : List<TreeTableViewNode>
	{
	}
}
