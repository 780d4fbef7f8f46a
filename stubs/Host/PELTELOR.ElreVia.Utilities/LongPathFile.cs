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
		public static void Delete(string path, bool secure, bool throwExceptionIfCantRename)
		{
			File.Delete(path);
		}

		/// <summary>
		/// Deletes the file if it exists.
		/// </summary>
		public static void SafeDeleteFile(string path)
		{
			if (File.Exists(path))
				File.Delete(path);
		}

		public static void Move(string sourcePath, string destPath)
		{
			File.Move(sourcePath, destPath);
		}

		public static string ReadAllText(string path)
		{
			return File.ReadAllText(path);
		}

		public static void WriteAllText(string path, string contents)
		{
			File.WriteAllText(path, contents);
		}

		public static void AppendAllText(string path, string contents)
		{
			File.AppendAllText(path, contents);
		}

		public static FileStream Open(string path, FileMode mode, FileAccess access, FileShare share, int bufferSize, FileOptions options)
		{
			return new FileStream(path, mode, access, share, bufferSize, options);
		}
	}
}
