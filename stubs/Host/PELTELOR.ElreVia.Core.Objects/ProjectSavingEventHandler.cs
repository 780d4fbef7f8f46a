// Stands in for the host framework's ProjectSavingEventHandler.

namespace PELTELOR.ElreVia.Core.Objects
{
	public delegate void ProjectSavingEventHandler(object sender, ProjectSavingEventArgs e);
}
