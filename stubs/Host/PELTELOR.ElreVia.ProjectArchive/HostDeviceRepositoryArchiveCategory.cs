// Stands in for the host framework's project archive category of the device repository's devices that the project uses: the stand-in host keeps none, so it names no items.
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ProjectArchive
{
	[TypeGuid("{0c63867f-2b92-4c54-9f06-a94c6a675069}")]
	public class HostDeviceRepositoryArchiveCategory : IProjectArchiveCategory
	{
		public string Name
		{
			get { return "DeviceRepository"; }
		}

		public string Description
		{
			get { return "The device repository's devices that the project uses"; }
		}

		public bool SelectByDefault
		{
			get { return true; }
		}

		public IEnumerable<string> GetArchiveItemIds(int nProjectHandle)
		{
			return new string[0];
		}
	}
}
