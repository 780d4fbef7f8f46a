// Stands in for the host framework's project archive category of the online variables of the project: the stand-in host keeps none, so it names no items.
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ProjectArchive
{
	[TypeGuid("{9f8796ce-9f9a-4d87-9ae8-97fa2a6f0bd9}")]
	public class HostOnlineVarsArchiveCategory : IProjectArchiveCategory
	{
		public string Name
		{
			get { return "OnlineVars"; }
		}

		public string Description
		{
			get { return "The online variables of the project"; }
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
