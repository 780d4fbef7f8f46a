// Stands in for the host framework's project archive category of the device repository's devices that the project uses: the stand-in host archives none, and an extracted item's descriptions are installed into the device repository.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using PELTELOR.ElreVia.DeviceObject;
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

		/// <summary>
		/// Installs the device descriptions of the item (a zip of description files, or one description file) into the device repository's
		/// first source.
		/// </summary>
		public void ExtractArchiveItem(IExtractProjectArchiveNotifyHandler notifyHandler, string stItemId, System.IO.Stream stream, object context)
		{
			IDeviceRepository5 repository = (IDeviceRepository5)ComponentManager.Singleton.GetSystemInstance<IDeviceRepository>();
			IRepositorySource source = repository.Sources.Count > 0 ? repository.Sources[0] : null;
			MemoryStream item = new MemoryStream();
			stream.CopyTo(item);
			item.Position = 0;
			if (!stItemId.EndsWith(".zip", StringComparison.OrdinalIgnoreCase))
			{
				repository.ImportDevice(item, source, stItemId, true);
				return;
			}
			using (ZipArchive archive = new ZipArchive(item, ZipArchiveMode.Read))
			{
				foreach (ZipArchiveEntry entry in archive.Entries.Where(entry => entry.Length > 0))
				{
					using (Stream description = entry.Open())
						repository.ImportDevice(description, source, entry.FullName, true);
				}
			}
		}
	}
}
