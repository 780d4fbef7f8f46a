/*
 * Exposes the default Settings dictionary as a setting source; each lookup goes straight to the
 * dictionary, with no fallback or caching of its own.
 */
namespace OEMSettings
{
	using CommunityToolkit.Diagnostics;

	internal class DefaultSettingsSource : ISettingSource
	{
		private readonly Settings defaultSettings;

		public DefaultSettingsSource(Settings defaultSettings)
		{
			Guard.IsNotNull(defaultSettings, nameof(defaultSettings));
			this.defaultSettings = defaultSettings;
		}

		public bool TryGetValue(string key, out object value)
		{
			return this.defaultSettings.TryGetValue(key, out value);
		}
	}
}
