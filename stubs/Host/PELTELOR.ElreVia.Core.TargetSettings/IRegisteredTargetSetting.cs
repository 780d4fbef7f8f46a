// Stands in for the host framework's IRegisteredTargetSetting.

namespace PELTELOR.ElreVia.Core.TargetSettings
{
	public interface IRegisteredTargetSetting
	{
	}
}
