// Stands in for the host framework's IExtractProjectArchiveNotifyHandler3.
namespace PELTELOR.ElreVia.ProjectArchive
{
	public interface IExtractProjectArchiveNotifyHandler3 : IExtractProjectArchiveNotifyHandler2
	{
		PromptOverwriteResult PromptAbsolutePath(string stFile);
	}
}
