// Stands in for the host framework's IFeatureSettingsManager.

namespace PELTELOR.ElreVia.Core
{
	public interface IFeatureSettingsManager
	{
	}
}
