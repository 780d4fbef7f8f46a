// Stands in for the host framework's ZipFile: a zip archive read over System.IO.Compression.
using System.Collections;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace PELTELOR.ElreVia.Compression.Zip
{
	public class ZipFile : IEnumerable
	{
		private readonly string _path;

		public ZipFile(string stPath)
		{
			_path = stPath;
		}

		/// <summary>
		/// The entries of the archive, read when enumerated.
		/// </summary>
		public IEnumerator GetEnumerator()
		{
			using (ZipArchive archive = System.IO.Compression.ZipFile.OpenRead(_path))
			{
				return archive.Entries.Select(entry => new ZipEntry(entry.FullName)).ToList().GetEnumerator();
			}
		}

		/// <summary>
		/// The entry's content, read into memory.
		/// </summary>
		public Stream GetInputStream(ZipEntry entry)
		{
			using (ZipArchive archive = System.IO.Compression.ZipFile.OpenRead(_path))
			using (Stream stream = archive.GetEntry(entry.Name).Open())
			{
				MemoryStream memory = new MemoryStream();
				stream.CopyTo(memory);
				memory.Position = 0;
				return memory;
			}
		}
	}
}
