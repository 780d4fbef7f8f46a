// Stands in for the host framework's PrimaryProjectSwitchedEventHandler.

namespace PELTELOR.ElreVia.Core
{
	public delegate void PrimaryProjectSwitchedEventHandler(IProject oldProject, IProject newProject);
}
