// Stands in for the host framework's ProjectLoadFinishedEventHandler.

namespace PELTELOR.ElreVia.Core.Objects
{
	public delegate void ProjectLoadFinishedEventHandler(object sender, ProjectLoadFinishedEventArgs e);
}
