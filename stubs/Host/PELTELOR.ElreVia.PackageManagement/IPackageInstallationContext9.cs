// Stands in for the host framework's IPackageInstallationContext9.
namespace PELTELOR.ElreVia.PackageManagement
{
	public interface IPackageInstallationContext9 : IPackageInstallationContext8
	{
		string PackagePath { get; }

		string FileName { get; }

		bool ProhibitUninstallation { get; }
	}
}
