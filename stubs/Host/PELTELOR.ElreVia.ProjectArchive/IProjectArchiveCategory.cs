// Stands in for the host framework's IProjectArchiveCategory.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ProjectArchive
{
	public interface IProjectArchiveCategory
	{
		string Name { get; }

		string Description { get; }

		bool SelectByDefault { get; }

		IEnumerable<string> GetArchiveItemIds(int nProjectHandle);

		void ExtractArchiveItem(IExtractProjectArchiveNotifyHandler notifyHandler, string stItemId, System.IO.Stream stream, object context);
	}
}
