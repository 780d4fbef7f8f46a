// Stands in for the host framework's ITargetSettingsProvider.

namespace PELTELOR.ElreVia.Core.TargetSettings
{
	public interface ITargetSettingsProvider
	{
		IRegisteredTargetSetting GetSetting(string stPath);

		IRegisteredTargetSetting GetSetting(string stPath, bool bCache);
	}
}
