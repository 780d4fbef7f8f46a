// Stands in for the host framework's LongPathFile, file access that goes to System.IO.File.
using System.IO;

namespace PELTELOR.ElreVia.Utilities
{
	public static class LongPathFile
	{
		public static bool Exists(string path)
		{
			return File.Exists(path);
		}

		/// <summary>
		/// Deletes the file; the two flags of the host call are not used by this stand-in.
		/// </summary>
		public static void Delete(string path, bool flag1, bool flag2)
		{
			File.Delete(path);
		}
	}
}
