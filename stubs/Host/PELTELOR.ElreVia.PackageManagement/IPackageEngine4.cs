// Stands in for the host framework's IPackageEngine4.
using System.IO;

namespace PELTELOR.ElreVia.PackageManagement
{
	public interface IPackageEngine4 : IPackageEngine
	{
		bool CreatePackageArchive(string packageDirectory, string targetFilename);

		IPackage LoadExtractedPackage(Stream manifestStream, string packageDirectory);
	}
}
