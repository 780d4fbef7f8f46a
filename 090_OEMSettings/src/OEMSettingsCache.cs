namespace OEMSettings
{
	using PELTELOR.ElreVia.Core.Device;
	using CodeObject;
	using CommunityToolkit.Diagnostics;
	using NetExtensions;
	using System.Collections.Generic;
	using System.Runtime.CompilerServices;

	/// <summary>
	/// Remembers per device a settings dictionary holding the values found so far for that device.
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
			// Every key found for a device is stored; a key not yet stored is looked up in the
			// targets.
			if (!this.cache.TryGetValue(targetIdentification, out Settings? cachedSettings))
			{
				cachedSettings = new Settings();
				this.cache.Add(targetIdentification, cachedSettings);
			}

			if (cachedSettings.TryGetValue(key, out value))
			{
				return true;
			}

			if (!this.targets.TryGetTargetValue(targetIdentification, key, out value))
			{
				return false;
			}

			cachedSettings.Add(key, value);
			return true;
		}
	}
}
