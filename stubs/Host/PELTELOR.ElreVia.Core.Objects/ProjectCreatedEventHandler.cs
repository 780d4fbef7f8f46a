// Stands in for the host framework's ProjectCreatedEventHandler.

namespace PELTELOR.ElreVia.Core.Objects
{
	public delegate void ProjectCreatedEventHandler(object sender, ProjectCreatedEventArgs e);
}
