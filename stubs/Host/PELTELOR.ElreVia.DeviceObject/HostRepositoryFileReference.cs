// Stands in for the host framework's reference to a file that a device description brings with it: the file stays where it was
// installed from, and is opened from there.
using System.IO;

namespace PELTELOR.ElreVia.DeviceObject
{
	public class HostRepositoryFileReference : IRepositoryFileReference2
	{
		public HostRepositoryFileReference(string stPath)
		{
			GetFilePath = stPath;
		}

		public string Name
		{
			get { return Path.GetFileName(GetFilePath); }
		}

		public string GetFilePath { get; }

		public Stream OpenFileStream()
		{
			return File.OpenRead(GetFilePath);
		}
	}
}
