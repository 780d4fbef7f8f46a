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

		/// <summary>
		/// Creates the folder and its parents; the two flags of the host call are not used by this stand-in.
		/// </summary>
		public static void CreateDirectory(string path, bool flag, bool useDiskDirectory)
		{
			Directory.CreateDirectory(path);
		}

		public static string[] GetFiles(string path, string searchPattern, SearchOption searchOption)
		{
			return Directory.GetFiles(path, searchPattern, searchOption);
		}
	}
}
