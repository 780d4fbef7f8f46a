// Stands in for the host framework's ProjectLoadedEventHandler.

namespace PELTELOR.ElreVia.Core.Objects
{
	public delegate void ProjectLoadedEventHandler(object sender, ProjectLoadedEventArgs e);
}
