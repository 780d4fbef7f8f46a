/*
 * Answers setting queries for the defaults or for a given device. It builds the repository on
 * first use by passing one builder to every loader from AP.Deps. Each query goes through a
 * SettingsSourceCached, so a key's outcome is fixed after its first lookup. Localizable queries
 * try culture-suffixed keys first, then the plain key.
 */
namespace OEMSettings
{
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Core.Device;
	using CodeBase;
	using System;
	using System.Collections.Generic;
	using System.Globalization;

	[TypeGuid("{c8300944-97c3-4023-b49d-988eaa86a288}")]
	[SystemInterface("OEMSettingsManager")]
	internal class OEMSettingsManager : IOEMSettingsManager
	{
		private const string DefaultCulture = "en";
		/// <summary>
		/// Lazy&lt;T&gt; in its default mode builds the repository only once, even when the first
		/// calls arrive concurrently.
		/// </summary>
		private readonly Lazy<OEMSettingsRepository> lazyRepository = new(CreateSettings);

		private OEMSettingsRepository Repository => this.lazyRepository.Value;

		public TValue GetDefaultValue<TValue>(string key)
		{
			return GetValue<TValue>(this.Repository.GetDefaultSettings(), key);
		}

		public TValue GetTargetValue<TValue>(IDeviceIdentification targetIdentification, string key)
		{
			return GetValue<TValue>(this.Repository.GetTargetSettings(targetIdentification), key);
		}

		public TValue GetLocalizableDefaultValue<TValue>(string key)
		{
			return GetLocalizableValue<TValue>(this.Repository.GetDefaultSettings(), key);
		}

		public TValue GetLocalizableTargetValue<TValue>(IDeviceIdentification targetIdentification, string key)
		{
			return GetLocalizableValue<TValue>(this.Repository.GetTargetSettings(targetIdentification), key);
		}

		private static TValue GetValue<TValue>(SettingsSourceCached source, string key)
		{
			return source.GetValue<TValue>(key);
		}

		private static TValue GetLocalizableValue<TValue>(SettingsSourceCached source, string key)
		{
			// The result is cached under the bare key, the same entry a plain GetValue uses, so
			// whichever call comes first for a key decides the value both return.
			IEnumerable<string> keys = GetLocalizableKeys(key);
			return source.GetValue<TValue>(key, keys);
		}

		private static OEMSettingsRepository CreateSettings()
		{
			var builder = new OEMSettingsBuilder();
			foreach (IOEMSettingsLoader? settingLoader in AP.Deps.TryCreateOEMSettingsLoaders())
			{
				settingLoader.Load(builder);
			}

			(Settings defaultSettings, SettingsByTarget targetSettings) = builder.GetSettings();
			return new OEMSettingsRepository(defaultSettings, targetSettings);
		}

		private static IEnumerable<string> GetLocalizableKeys(string key)
		{
			// Example for UI culture en-US: yields key/en-US, then key/en, skips the second en,
			// then yields key.
			var alreadyUseDefaultCulture = false;
			foreach (string culture in GetCultures())
			{
				var isDefaultCulture = culture == DefaultCulture;
				if (isDefaultCulture && alreadyUseDefaultCulture)
				{
					continue;
				}

				yield return $"{key}/{culture}";
				alreadyUseDefaultCulture |= isDefaultCulture;
			}

			yield return key;
		}

		private static IEnumerable<string> GetCultures()
		{
			CultureInfo currentCulture = CultureInfoHelper.GetCurrentUICulture();
			yield return currentCulture.Name;
			// Only one parent level is taken, so fr-CA gives fr-CA, fr and then en.
			CultureInfo parentCulture = currentCulture.Parent;
			if (parentCulture != null)
			{
				yield return parentCulture.Name;
			}

			yield return DefaultCulture;
		}
	}
}
