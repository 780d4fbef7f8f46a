// Stands in for the host framework's LongPath, path handling that goes to System.IO.Path.
using System.IO;

namespace PELTELOR.ElreVia.Utilities
{
	public static class LongPath
	{
		public static string GetFileName(string path)
		{
			return Path.GetFileName(path);
		}

		public static string GetDirectoryName(string path)
		{
			return Path.GetDirectoryName(path);
		}

		public static string Combine(string path1, string path2)
		{
			return Path.Combine(path1, path2);
		}
	}
}
