// Stands in for the host framework's ProjectEventHandler.

namespace PELTELOR.ElreVia.Core
{
	public delegate void ProjectEventHandler(IProject project);
}
