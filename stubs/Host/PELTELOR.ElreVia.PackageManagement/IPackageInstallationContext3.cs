// Stands in for the host framework's IPackageInstallationContext3.
namespace PELTELOR.ElreVia.PackageManagement
{
	public interface IPackageInstallationContext3 : IPackageInstallationContext
	{
		bool HideProfileSelectionList { get; }
	}
}
