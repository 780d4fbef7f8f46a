// Stands in for the host framework's INewProjectWorkspaceSetupProvider.

namespace PELTELOR.ElreVia.Core
{
	public interface INewProjectWorkspaceSetupProvider
	{
		void PrepareWorkspaceObject(int nProjectHandle);
	}
}
