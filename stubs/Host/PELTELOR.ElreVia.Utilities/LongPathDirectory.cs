// Stands in for the host framework's LongPathDirectory, directory handling that goes to System.IO.Directory.
using System.IO;

namespace PELTELOR.ElreVia.Utilities
{
	public static class LongPathDirectory
	{
		public static bool Exists(string path)
		{
			return Directory.Exists(path);
		}
	}
}
