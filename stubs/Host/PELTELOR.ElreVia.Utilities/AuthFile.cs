// Stands in for the host framework's AuthFile, file access that goes to System.IO.File.
using System.IO;

namespace PELTELOR.ElreVia.Utilities
{
	public static class AuthFile
	{
		public static bool Exists(string path)
		{
			return File.Exists(path);
		}

		public static void Delete(string path)
		{
			File.Delete(path);
		}

		public static string[] ReadAllLines(string path)
		{
			return File.ReadAllLines(path);
		}

		public static void WriteAllLines(string path, string[] contents)
		{
			File.WriteAllLines(path, contents);
		}

		public static string ReadAllText(string path, System.Text.Encoding encoding)
		{
			return File.ReadAllText(path, encoding);
		}

		public static void WriteAllText(string path, string contents, System.Text.Encoding encoding)
		{
			File.WriteAllText(path, contents, encoding);
		}

		public static AuthFileStream Open(string path, FileMode mode)
		{
			return new AuthFileStream(path, mode, mode == FileMode.Open ? FileAccess.Read : FileAccess.ReadWrite);
		}

		public static AuthFileStream Open(string path, FileMode mode, FileAccess access)
		{
			return new AuthFileStream(path, mode, access);
		}

		public static AuthFileStream OpenRead(string path)
		{
			return new AuthFileStream(path, FileMode.Open, FileAccess.Read);
		}

		public static AuthFileStream Create(string path)
		{
			return new AuthFileStream(path, FileMode.Create);
		}

		public static AuthFileStream OpenWrite(string path)
		{
			return new AuthFileStream(path, FileMode.OpenOrCreate, FileAccess.Write);
		}

		public static void Move(string sourceFileName, string destFileName)
		{
			File.Move(sourceFileName, destFileName);
		}

		public static System.DateTime GetLastWriteTime(string path)
		{
			return File.GetLastWriteTime(path);
		}

		public static FileAttributes GetAttributes(string path)
		{
			return File.GetAttributes(path);
		}

		public static void SetAttributes(string path, FileAttributes fileAttributes)
		{
			File.SetAttributes(path, fileAttributes);
		}

		public static void Copy(string sourceFileName, string destFileName, bool overwrite)
		{
			File.Copy(sourceFileName, destFileName, overwrite);
		}

		public static byte[] ReadAllBytes(string path)
		{
			return File.ReadAllBytes(path);
		}

		public static void WriteAllBytes(string path, byte[] bytes)
		{
			File.WriteAllBytes(path, bytes);
		}

		public static void WriteAllText(string path, string contents)
		{
			File.WriteAllText(path, contents);
		}
	}
}
