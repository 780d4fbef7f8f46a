// Stands in for the host framework's package item: one thing a component installs.
namespace PELTELOR.ElreVia.PackageManagement
{
	public interface IItem
	{
		ItemKind Kind { get; }

		string GetKindText();

		string GetDataText();

		string GetDataId(IPackageInstallationContext context);

		string GetSourceChecksum(IPackageInstallationContext context);
	}
}
