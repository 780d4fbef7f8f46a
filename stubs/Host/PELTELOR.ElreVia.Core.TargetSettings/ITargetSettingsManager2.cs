// Stands in for the host framework's ITargetSettingsManager2.

namespace PELTELOR.ElreVia.Core.TargetSettings
{
	public interface ITargetSettingsManager2 : ITargetSettingsManager
	{
		IRegisteredTargetSetting RegisterSetting(string stPath, object defaultValue, string stDescription = null, string stDisplayName = null, object minimum = null, object maximum = null);
	}
}
