// Stands in for the host framework's TargetProperties.

namespace PELTELOR.ElreVia.Core.Online
{
	public enum TargetProperties
	{
		TargetForceKillDebugOperation
	}
}
