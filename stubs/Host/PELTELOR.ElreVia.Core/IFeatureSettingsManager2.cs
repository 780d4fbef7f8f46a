// Stands in for the host framework's IFeatureSettingsManager2.

namespace PELTELOR.ElreVia.Core
{
	public interface IFeatureSettingsManager2 : IFeatureSettingsManager
	{
		bool GetFeatureSettingValue(string stFeature, string stSetting, bool bDefault);
	}
}
