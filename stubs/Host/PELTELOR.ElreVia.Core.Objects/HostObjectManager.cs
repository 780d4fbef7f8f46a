// Stands in for the host framework's object manager: the system instance of IObjectManager; it keeps the projects' auxiliary file entries in memory.
using System;
using System.Collections.Generic;
using System.IO;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Objects
{
	[SystemInterface("PELTELOR.ElreVia.Core.Objects.IObjectManager")]
	public class HostObjectManager : IObjectManager
	{
		public event ProjectClosingEventHandler ProjectClosing;

		public event ProjectLoadFinishedEventHandler ProjectLoadFinished;

		public event ProjectSavingEventHandler ProjectSaving;

		private readonly Dictionary<string, byte[]> _auxiliaryFileEntries = new Dictionary<string, byte[]>();

		public bool ExistsAuxiliaryFileEntry(int nProjectHandle, string stName)
		{
			lock (_auxiliaryFileEntries)
				return _auxiliaryFileEntries.ContainsKey(AuxiliaryKey(nProjectHandle, stName));
		}

		public void GetAuxiliaryFileEntry(int nProjectHandle, string stName, Stream stream)
		{
			byte[] data;
			lock (_auxiliaryFileEntries)
			{
				if (!_auxiliaryFileEntries.TryGetValue(AuxiliaryKey(nProjectHandle, stName), out data))
					throw new ArgumentException("The project has no auxiliary file entry " + stName, "stName");
			}
			stream.Write(data, 0, data.Length);
		}

		public void PutAuxiliaryFileEntry(int nProjectHandle, string stName, Stream stream)
		{
			using (MemoryStream copy = new MemoryStream())
			{
				stream.CopyTo(copy);
				lock (_auxiliaryFileEntries)
					_auxiliaryFileEntries[AuxiliaryKey(nProjectHandle, stName)] = copy.ToArray();
			}
		}

		private static string AuxiliaryKey(int nProjectHandle, string stName)
		{
			return nProjectHandle + "/" + stName;
		}
	}
}
