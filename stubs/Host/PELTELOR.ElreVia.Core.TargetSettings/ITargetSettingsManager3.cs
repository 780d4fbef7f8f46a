// Stands in for the host framework's ITargetSettingsManager3.
using System;

namespace PELTELOR.ElreVia.Core.TargetSettings
{
	public interface ITargetSettingsManager3 : ITargetSettingsManager2
	{
		IRegisteredTargetSetting CreateSetting(string stPath, object defaultValue, string stDescription, string stDisplayName, Version minVersion, Version maxVersion);
	}
}
