// Stands in for the host framework's IProjectDiffService.
namespace PELTELOR.ElreVia.ProjectCompare
{
	public interface IProjectDiffService
	{
		IProjectDiffOptions CreateDiffOptions();

		IProjectDiffTreeElement CreateDiffTree(int nLeftProjectHandle, int nRightProjectHandle, IProjectDiffOptions options);
	}
}
