// Stands in for the host framework's ZipEntry: one entry of a zip archive, by its name.

namespace PELTELOR.ElreVia.Compression.Zip
{
	public class ZipEntry
	{
		public ZipEntry(string stName)
		{
			Name = stName;
		}

		public string Name { get; }
	}
}
