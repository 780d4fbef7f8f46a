// Stands in for the host framework's ITargetSettingsManager.

namespace PELTELOR.ElreVia.Core.TargetSettings
{
	public interface ITargetSettingsManager
	{
		ITargetSettingsCollection Settings { get; }
	}
}
