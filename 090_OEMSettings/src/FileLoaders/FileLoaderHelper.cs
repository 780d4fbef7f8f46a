/*
 * Resolves a settings file path: rooted paths are returned unchanged, and relative ones are
 * combined with ProductDef.CommonDebugFolder and normalized.
 */
namespace OEMSettings.FileLoaders
{
	using CodeBase;
	using System.IO;

	internal static class FileLoaderHelper
	{
		public static string GetFullPath(string filePath)
		{
			// Support full path
			if (Path.IsPathRooted(filePath))
			{
				return filePath;
			}

			return Path.GetFullPath(Path.Combine(ProductDef.CommonDebugFolder, filePath));
		} 
	}
}
