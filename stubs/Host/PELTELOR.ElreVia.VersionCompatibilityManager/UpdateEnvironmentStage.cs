// Stands in for the host framework's UpdateEnvironmentStage.

namespace PELTELOR.ElreVia.VersionCompatibilityManager
{
	public enum UpdateEnvironmentStage
	{
		Overall,
		Libraries,
		Devices,
		Placeholders,
		ExternalVersions
	}
}
