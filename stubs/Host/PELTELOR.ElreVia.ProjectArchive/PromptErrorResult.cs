// Stands in for the host framework's PromptErrorResult.
namespace PELTELOR.ElreVia.ProjectArchive
{
	public enum PromptErrorResult
	{
		Cancel,
	}
}
