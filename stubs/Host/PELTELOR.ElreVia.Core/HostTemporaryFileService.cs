// Stands in for the host framework's temporary file service: named folders under the system's temporary folder.
using System.IO;

namespace PELTELOR.ElreVia.Core
{
	public class HostTemporaryFileService : ITemporaryFileService
	{
		public string GetTempFolder(string stName)
		{
			string stFolder = Path.Combine(Path.GetTempPath(), stName);
			Directory.CreateDirectory(stFolder);
			return stFolder;
		}

		/// <summary>
		/// A new file name of the given extension in the system's temporary folder.
		/// </summary>
		public string GetTempFile(string stName, string stExtension)
		{
			return Path.Combine(Path.GetTempPath(), stName + "_" + System.Guid.NewGuid().ToString("N") + "." + stExtension);
		}
	}
}
