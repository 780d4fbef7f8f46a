// Stands in for the host framework's IPackageEngine13.
namespace PELTELOR.ElreVia.PackageManagement
{
	public interface IPackageEngine13 : IPackageEngine11
	{
		IPackageInstallationContext CreateContext(IPackage package, string packagePath);

		IPackageInstallationContext CreateContext(IPackage package, InstallationMode mode, bool hideInUI, string packagePath);

		IPackageInstallationContext[] GetReferencedContextsForInstallation(IPackageInstallationContext context);
	}
}
