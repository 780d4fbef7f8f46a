// Stands in for the host framework's PromptOverwriteResult.

namespace PELTELOR.ElreVia.ProjectArchive
{
	public enum PromptOverwriteResult
	{
		Yes, No
	}
}
