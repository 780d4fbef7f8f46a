/*
 * Collects settings from loaders into one default dictionary and into per-target dictionaries
 * keyed by device criteria. Config files are read through an IFileLoader and always land in the
 * defaults. GetSettings hands out the builder's own dictionaries, so anything added afterwards is
 * still visible to whoever received them.
 */
namespace OEMSettings
{
	using CdsObjectsHelper.Devices;
	using CommunityToolkit.Diagnostics;
	using NetExtensions;
	using OEMSettings.FileLoaders.Yaml;
	using System;
	using System.Collections.Generic;

	internal class OEMSettingsBuilder : IOEMSettingsBuilder
	{
		private readonly Settings defaultSettings;
		private readonly SettingsByTarget targetSettings;

		public OEMSettingsBuilder()
		{
			this.defaultSettings = new Settings();
			this.targetSettings = new SettingsByTarget();
		}

		public void AddDefaultSettings(IEnumerable<(string, object?)> source)
		{
			Guard.IsNotNull(source, nameof(source));
			AddSettings(this.defaultSettings, source);
		}

		public void AddTargetSettings(MatchDeviceCriteria matchTarget, IEnumerable<(string, object?)> source)
		{
			Guard.IsNotNull(matchTarget, nameof(matchTarget));
			Guard.IsNotNull(source, nameof(source));
			var settings = this.targetSettings.GetValueOrNew(matchTarget);
			AddSettings(settings, source);
		}

		public void AddConfig(string filePath, IFileLoader loader)
		{
			Guard.IsNotNull(loader, nameof(loader));
			this.AddDefaultSettings(loader.LoadSettingsFromFile(filePath));
		}

		public IFileLoader CreateFileLoader(FileLoaderType fileType)
		{
			// Yaml is the only file type handled; any other value throws ArgumentException.
			switch (fileType)
			{
				case FileLoaderType.Yaml:
					return new YamlFileLoader();

				default:
					throw new ArgumentException($"Unexpected value \"{fileType}\"", nameof(fileType));
			}
		}

		public (Settings defaultSettings, SettingsByTarget targetSettings) GetSettings()
		{
			return (this.defaultSettings, this.targetSettings);
		}

		private static void AddSettings(Dictionary<string, object?> settings, IEnumerable<(string key, object? value)> source)
		{
			foreach ((string key, object? value) item in source)
			{
				(string key, object value) = item;
				// Dictionary.Add throws on a key already present, so the same key arriving from
				// two sources or files stops the build.
				settings.Add(key, value);
			}
		}
	}
}
