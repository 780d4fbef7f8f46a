// Stands in for the host framework's project archive category of the compile information of the project: the stand-in host keeps none, so it names no items.
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ProjectArchive
{
	[TypeGuid("{3ff1b144-2fab-4121-b94c-bb04e371eb20}")]
	public class HostCompileInfoArchiveCategory : IProjectArchiveCategory
	{
		public string Name
		{
			get { return "CompileInfo"; }
		}

		public string Description
		{
			get { return "The compile information of the project"; }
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
