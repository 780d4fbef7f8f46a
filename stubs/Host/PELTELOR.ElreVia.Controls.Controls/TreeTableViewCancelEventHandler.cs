// Stands in for the host framework's TreeTableViewCancelEventHandler.
namespace PELTELOR.ElreVia.Controls.Controls
{
	public delegate void TreeTableViewCancelEventHandler(object sender, TreeTableViewCancelEventArgs e);
}
