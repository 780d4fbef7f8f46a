// Stands in for the host framework's IRegisteredTargetSetting.

namespace PELTELOR.ElreVia.Core.TargetSettings
{
	public interface IRegisteredTargetSetting
	{
		bool GetBoolValue(ITargetSettings settings);
		int GetIntValue(ITargetSettings settings);
		string GetStringValue(ITargetSettings settings);
		string Path { get; }
	}
}
