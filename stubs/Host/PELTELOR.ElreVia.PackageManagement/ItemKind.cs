// Stands in for the host framework's ItemKind: the kinds of items a package component holds.
namespace PELTELOR.ElreVia.PackageManagement
{
	public enum ItemKind
	{
		File,
		PlugIn,
		AssemblyReference,
		Folder
	}
}
