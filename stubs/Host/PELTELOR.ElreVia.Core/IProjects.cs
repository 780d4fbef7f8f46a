// Stands in for the host framework's IProjects.

namespace PELTELOR.ElreVia.Core
{
	public interface IProjects
	{
		IProject PrimaryProject { get; }

		IProject GetProjectByHandle(int nProjectHandle);

		event PrimaryProjectSwitchedEventHandler AfterPrimaryProjectSwitched;
	}
}
