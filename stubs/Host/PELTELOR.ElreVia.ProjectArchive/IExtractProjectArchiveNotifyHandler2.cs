// Stands in for the host framework's IExtractProjectArchiveNotifyHandler2.
namespace PELTELOR.ElreVia.ProjectArchive
{
	public interface IExtractProjectArchiveNotifyHandler2 : IExtractProjectArchiveNotifyHandler
	{
		void SetCurrentCategory(IProjectArchiveCategory pac);

		void SetProjectAsCurrentCategory();

		void SetAdditionalFilesAsCurrentCategory();

		void Finish();
	}
}
