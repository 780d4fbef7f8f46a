// Stands in for the host framework's TreeTableViewDragEventHandler.

namespace PELTELOR.ElreVia.Controls.Controls
{
	public delegate void TreeTableViewDragEventHandler(object sender, TreeTableViewDragEventArgs e);
}
