// Stands in for the host framework's target settings manager: it holds the settings the parts register and hands them out by path.
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.TargetSettings
{
	[SystemInterface("PELTELOR.ElreVia.Core.TargetSettings.ITargetSettingsManager")]
	public class HostTargetSettingsManager : ITargetSettingsManager3, ITargetSettingsProvider
	{
		private readonly Dictionary<string, IRegisteredTargetSetting> _settings = new Dictionary<string, IRegisteredTargetSetting>();

		public ITargetSettingsCollection Settings { get; set; } = new HostTargetSettingsCollection();

		public IRegisteredTargetSetting RegisterSetting(string stPath, object defaultValue, string stDescription = null, string stDisplayName = null, object minimum = null, object maximum = null)
		{
			lock (_settings)
			{
				IRegisteredTargetSetting setting = new HostRegisteredTargetSetting(stPath, defaultValue, stDescription);
				_settings[stPath] = setting;
				return setting;
			}
		}

		/// <summary>Registers the setting as RegisterSetting does; the version range is not kept.</summary>
		public IRegisteredTargetSetting CreateSetting(string stPath, object defaultValue, string stDescription, string stDisplayName, System.Version minVersion, System.Version maxVersion)
		{
			return RegisterSetting(stPath, defaultValue, stDescription, stDisplayName);
		}

		/// <summary>The setting registered under the path; a path nobody registered is read without a default.</summary>
		public IRegisteredTargetSetting GetSetting(string stPath)
		{
			lock (_settings)
			{
				IRegisteredTargetSetting setting;
				if (!_settings.TryGetValue(stPath, out setting))
				{
					setting = new HostRegisteredTargetSetting(stPath, null, null);
					_settings[stPath] = setting;
				}
				return setting;
			}
		}

		/// <summary>The setting registered under the path, as GetSetting(stPath) hands it out.</summary>
		public IRegisteredTargetSetting GetSetting(string stPath, bool bCache)
		{
			return GetSetting(stPath);
		}
	}
}
