// Stands in for the host framework's OptionRoot.

namespace PELTELOR.ElreVia.Core.Options
{
	public enum OptionRoot
	{
		All,
		ApplicationOptions,
		CurrentStorage,
		CurrentUser,
		Environment,
		HKCU,
		HKUserProject,
		InstalledOnCurrPC,
		Local,
		Plugin,
		Project,
		User,
		UserProjects,
		Visualization,
		PackageManagerSettings
	}
}
