// Stands in for the host framework's InstallationMode.
namespace PELTELOR.ElreVia.PackageManagement
{
	public enum InstallationMode
	{
		Normal,
		Reinstall
	}
}
