/*
 * Resolves a setting by trying several keys in order against one source, and remembers the
 * outcome, misses included, under a single cacheable key. Typed reads first check that the type is
 * supported. They fall back to the type's default when nothing or null was found, and otherwise
 * cast the stored value.
 */
namespace OEMSettings
{
	using CommunityToolkit.Diagnostics;
	using OEMSettings.Converters;
	using System;
	using System.Collections.Generic;
	using System.Linq;

	internal class SettingsSourceCached
	{
		private readonly ISettingSource settingSource;
		private readonly Dictionary<string, SettingValue> cache = new();

		private readonly ValueConvertManager convertMgr = new();

		public SettingsSourceCached(ISettingSource settingSource)
		{
			Guard.IsNotNull(settingSource, nameof(settingSource));
			this.settingSource = settingSource;
			this.cache = new Dictionary<string, SettingValue>();
		}

		public int CachedCount => this.cache.Count;

		public bool IsCached(string key)
		{
			return this.cache.ContainsKey(key);
		}

		public SettingValue GetSettingValue(string cacheableKey, params string[] keys)
		{
			return this.GetSettingValue(cacheableKey, keys.AsEnumerable());
		}

		public SettingValue GetSettingValue(string cacheableKey, IEnumerable<string> keys)
		{
			Guard.IsNotNull(cacheableKey, nameof(cacheableKey));
			Guard.IsNotNull(keys, nameof(keys));
			if (!this.cache.TryGetValue(cacheableKey, out SettingValue cachedSetting))
			{
				// The cacheable key is tried last, so keys k/fr and k with cacheable key k are
				// tried as k/fr, k, k; the result is stored even when nothing matched.
				var allKeys = keys.Append(cacheableKey);
				cachedSetting = this.GetSettingValue(allKeys);
				this.cache.Add(cacheableKey, cachedSetting);
			}

			return cachedSetting;
		}

		public TValue GetValue<TValue>(string cacheableKey, params string[] keys)
		{
			return this.GetValue<TValue>(cacheableKey, keys.AsEnumerable());
		}

		public TValue GetValue<TValue>(string cacheableKey, IEnumerable<string> keys)
		{
			if (!this.convertMgr.CanConvertTo(typeof(TValue)))
			{
				throw new InvalidOperationException($"The return type {typeof(TValue).Name} is not supported.");
			}

			SettingValue value = this.GetSettingValue(cacheableKey, keys);
			if (!value.HasValue || value.Value == null)
			{
				// The defaults are false, 0, null for string, and an empty string array.
				return (TValue)this.convertMgr.GetDefaultValue(typeof(TValue));
			}

			// A value stored as another type, such as an int read as string, throws
			// InvalidCastException here.
			return (TValue)value.Value;
		}

		private SettingValue GetSettingValue(IEnumerable<string> keys)
		{
			foreach (string key in keys)
			{
				if (this.settingSource.TryGetValue(key, out object? value))
				{
					return (true, value);
				}
			}

			return (false, null);
		}
	}
}
