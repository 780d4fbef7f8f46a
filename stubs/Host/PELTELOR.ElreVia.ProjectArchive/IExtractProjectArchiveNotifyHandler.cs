// Stands in for the host framework's IExtractProjectArchiveNotifyHandler.
namespace PELTELOR.ElreVia.ProjectArchive
{
	public interface IExtractProjectArchiveNotifyHandler
	{
		PromptOverwriteResult PromptOverwrite(string stItemOrFile, string stAdditionalText);

		PromptErrorResult PromptError(string stItemOrFile, string stReason);
	}
}
