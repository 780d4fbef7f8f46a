/*
 * Holds the cached setting sources: one for the defaults, created up front, and one per device,
 * created on request. Device sources read through an OEMSettingsTargets built from the defaults
 * and the per-target settings. The comparer makes identifications that it treats as equal share
 * one cache.
 */
namespace OEMSettings
{
	using PELTELOR.ElreVia.Core.Device;
	using CodeObject;
	using CommunityToolkit.Diagnostics;
	using NetExtensions;
	using System.Collections.Generic;

	internal class OEMSettingsRepository
	{
		private readonly OEMSettingsTargets targets;
		private readonly SettingsSourceCached defaultSettingsCached;
		private readonly Dictionary<IDeviceIdentification, SettingsSourceCached> targetSettingsCached;

		public OEMSettingsRepository(Settings defaultSettings, SettingsByTarget targetSettings)
		{
			Guard.IsNotNull(defaultSettings, nameof(defaultSettings));
			Guard.IsNotNull(targetSettings, nameof(targetSettings));
			var comparer = new DeviceIdentificationEqualityComparer();

			// Settings
			var defaultSettingsSource = new DefaultSettingsSource(defaultSettings);
			this.targets = new OEMSettingsTargets(defaultSettings, targetSettings);

			// Cache
			this.defaultSettingsCached = new SettingsSourceCached(defaultSettingsSource);
			this.targetSettingsCached = new Dictionary<IDeviceIdentification, SettingsSourceCached>(comparer);
		}

		public SettingsSourceCached GetDefaultSettings()
		{
			return this.defaultSettingsCached;
		}

		public SettingsSourceCached GetTargetSettings(IDeviceIdentification targetIdentification)
		{
			return this.targetSettingsCached.GetValueOrCreate(targetIdentification, this.CreateTargetSettingsSourceCache);
		}

		/// <summary>
		/// Builds a device's cache; each one gets its own TargetSettingsSource bound to that
		/// identification.
		/// </summary>
		private SettingsSourceCached CreateTargetSettingsSourceCache(IDeviceIdentification targetIdentification)
		{
			var source = new TargetSettingsSource(targetIdentification, this.targets);
			return new SettingsSourceCached(source);
		}
	}
}
