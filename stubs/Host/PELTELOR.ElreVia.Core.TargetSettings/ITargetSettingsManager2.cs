// Stands in for the host framework's ITargetSettingsManager2.

namespace PELTELOR.ElreVia.Core.TargetSettings
{
	public interface ITargetSettingsManager2 : ITargetSettingsManager
	{
	}
}
