// Stands in for the host framework's IProjectArchiveService.
using System.Collections.Generic;
using System.IO;

namespace PELTELOR.ElreVia.ProjectArchive
{
	public interface IProjectArchiveService
	{
		void LoadArchiveFile(Stream input, out string stPrimaryFileName, out IEnumerable<IProjectArchiveItem> items, out IEnumerable<string> allItemNames, out string stChecksum);

		bool ExtractArchiveFile(Stream input, string stProjectPath, IEnumerable<IProjectArchiveItem> items, IDictionary<string, string> additionalFiles, IExtractProjectArchiveNotifyHandler notifyHandler);

		void CreateArchiveFile(int nProjectHandle, bool bIncludeProject, IEnumerable<IProjectArchiveItem> items, IEnumerable<string> additionalFiles, string stComment, Stream output);
	}
}
