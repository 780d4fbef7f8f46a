// Stands in for the host framework's TreeTableViewEditEventHandler.
using System;

namespace PELTELOR.ElreVia.Controls.Controls
{
	public delegate void TreeTableViewEditEventHandler(object sender, TreeTableViewEditEventArgs e);
}
