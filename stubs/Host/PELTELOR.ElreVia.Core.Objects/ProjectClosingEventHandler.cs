// Stands in for the host framework's ProjectClosingEventHandler.

namespace PELTELOR.ElreVia.Core.Objects
{
	public delegate void ProjectClosingEventHandler(object sender, ProjectClosingEventArgs e);
}
