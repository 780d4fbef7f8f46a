// Stands in for the host framework's project archive category of the libraries that the project uses: the stand-in host keeps none, so it names no items.
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ProjectArchive
{
	[TypeGuid("{a89e3566-2064-4039-831b-38ed20efff60}")]
	public class HostLibManRepositoryArchiveCategory : IProjectArchiveCategory
	{
		public string Name
		{
			get { return "LibManRepository"; }
		}

		public string Description
		{
			get { return "The libraries that the project uses"; }
		}

		public bool SelectByDefault
		{
			get { return true; }
		}

		public IEnumerable<string> GetArchiveItemIds(int nProjectHandle)
		{
			return new string[0];
		}

		/// <summary>
		/// The stand-in host keeps none, so the item is not taken over.
		/// </summary>
		public void ExtractArchiveItem(IExtractProjectArchiveNotifyHandler notifyHandler, string stItemId, System.IO.Stream stream, object context)
		{
		}
	}
}
