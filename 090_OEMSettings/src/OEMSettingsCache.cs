namespace OEMSettings
{
	using PELTELOR.ElreVia.Core.Device;
	using CodeObject;
	using CommunityToolkit.Diagnostics;
	using NetExtensions;
	using System.Collections.Generic;
	using System.Runtime.CompilerServices;

	/// <summary>
	/// Remembers per device either a settings dictionary or null, where null means the first lookup
	/// found nothing.
	/// </summary>
	internal class OEMSettingsCache
	{
		private readonly Dictionary<IDeviceIdentification, Settings> cache;
		private readonly OEMSettingsTargets targets;

		public OEMSettingsCache()
		{
			var comparer = new DeviceIdentificationEqualityComparer();
			// Empty targets so the parameterless constructor yields a cache that never finds a
			// value.
			this.targets = new OEMSettingsTargets(new Settings(), new SettingsByTarget());
			this.cache = new Dictionary<IDeviceIdentification, Settings>(comparer);
		}

		public OEMSettingsCache(OEMSettingsTargets targets)
			: this()
		{
			Guard.IsNotNull(targets, nameof(targets));
			this.targets = targets;
		}

		public int CachedCount => this.cache.Count;

		public bool IsCached(IDeviceIdentification targetIdentification)
		{
			return this.cache.ContainsKey(targetIdentification);
		}

		public bool TryGetTargetValue(IDeviceIdentification targetIdentification, string key, out object? value)
		{
			// Only the key of the first lookup for a device is stored; a later different key on
			// that device is looked up in the stored dictionary only.
			if (!this.cache.TryGetValue(targetIdentification, out Settings? cachedSettings))
			{
				if (!this.targets.TryGetTargetValue(targetIdentification, key, out value))
				{
					// Caches a miss as null so the device is not queried again.
					this.cache.Add(targetIdentification, null);
					return false;
				}

				cachedSettings = new Settings
				{
					{ key, value },
				};

				this.cache.Add(targetIdentification, cachedSettings);
			}

			if (cachedSettings == null)
			{
				value = null;
				return false;
			}

			return cachedSettings.TryGetValue(key, out value);
		}
	}
}
