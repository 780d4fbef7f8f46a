// Stands in for the host framework's TreeTableModelEventHandler.
using System;

namespace PELTELOR.ElreVia.Controls.Controls
{
	public delegate void TreeTableModelEventHandler(object sender, TreeTableModelEventArgs e);
}
