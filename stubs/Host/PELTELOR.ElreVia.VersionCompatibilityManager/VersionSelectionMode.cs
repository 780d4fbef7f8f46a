// Stands in for the host framework's VersionSelectionMode.

namespace PELTELOR.ElreVia.VersionCompatibilityManager
{
	public enum VersionSelectionMode
	{
		VersionInfoDefined,
		NewestVersion,
		VersionDecidedByUser,
		ProjectProfile,
		NewestLMMVersion,
		NewestDeviceVersion,
		NewestLibManVersion,
		NewestVisuVersion,
		NewestVisuStylesVersion
	}
}
