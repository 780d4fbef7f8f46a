// Stands in for the host framework's ITargetSettingsUser.

namespace PELTELOR.ElreVia.Core.TargetSettings
{
	public interface ITargetSettingsUser
	{
	}
}
