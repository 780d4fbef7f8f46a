// Stands in for the host framework's IPackageEngine: installs packages and knows the installed ones.
using System;
using System.IO;

namespace PELTELOR.ElreVia.PackageManagement
{
	public interface IPackageEngine
	{
		IPackage[] GetInstalledPackages();

		IPackageInstallationContext GetInstalledPackage(Guid packageGuid, Version packageVersion);

		bool IsPackageInstalled(Guid packageGuid, Version packageVersion);

		IPackage LoadCompressedPackage(Stream stream);

		IPackageInstallationContext CreateContext(IPackage package);

		void Uninstall(IPackageInstallationContext context);
	}
}
