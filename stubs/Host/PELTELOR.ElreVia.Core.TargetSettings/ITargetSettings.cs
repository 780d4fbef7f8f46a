// Stands in for the host framework's ITargetSettings.

namespace PELTELOR.ElreVia.Core.TargetSettings
{
	public interface ITargetSettings
	{
		string GetStringValue(string stKey, string stDefault);
	}
}
