/*
 * Reads device-specific target setting values by path, registering the known paths with the target
 * settings manager on first use. GetValue looks up the registered setting and the device's target
 * settings, then lets a caller-supplied function combine them; GetBoolValue and
 * ShouldInstallGvlModuleDiagnostics are thin wrappers over it.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.TargetSettings;
using System;
using System.Collections.Generic;

namespace Protocols
{
	[TypeGuid("{61c141d7-e388-4f29-b404-6c7077822b68}")]
	internal class LocalTargetSettings
	: ITargetSettingsUser
	{
		/// <summary>
		/// The key under which the setting is both registered and looked up.
		/// </summary>
		internal const string GvlModuleDiagnosticsPath = "mastertool_configuration\\diagnostics\\install_gvl_module_diagnostics";

		internal static bool
		ShouldInstallGvlModuleDiagnostics(
			PELTELOR.ElreVia.Core.Device.IDeviceIdentification deviceIdentification
		)
			=> GetBoolValue(deviceIdentification, LocalTargetSettings.GvlModuleDiagnosticsPath);
		
		internal static bool
		GetBoolValue(PELTELOR.ElreVia.Core.Device.IDeviceIdentification deviceIdentification, string path)
		{
			var result = GetValue(
				deviceIdentification,
				path,
				(reg, ts) => reg.GetBoolValue(ts)
			);

			return result;
		}

		internal static TValue
		GetValue<TValue>(
			PELTELOR.ElreVia.Core.Device.IDeviceIdentification deviceIdentification,
			string path,
			Func<PELTELOR.ElreVia.Core.TargetSettings.IRegisteredTargetSetting, PELTELOR.ElreVia.Core.TargetSettings.ITargetSettings, TValue> getValue
		)
		{
			// Triggers the one-time registration on first call; a path never registered throws
			// KeyNotFoundException.
			var registeredSettings = Settings.Value[path];
			var targetSettings = AP.Deps.TargetSettingsMgr.Settings.GetTargetSettingsById(deviceIdentification);

			var result = getValue(registeredSettings, targetSettings);

			return result;
		}

		private class TargetSettings : Dictionary<string, IRegisteredTargetSetting>
		{ }

		private static readonly System.Lazy<TargetSettings>
		Settings = new System.Lazy<TargetSettings>(
			() =>
			{
				var localSettings = new TargetSettings();
				var mgr = AP.Deps.TargetSettingsMgr;

				// Dictionary Add throws on a duplicate path, so each path can be registered only
				// once.
				void register(string path, object defaultValue)
					=> localSettings.Add(
						path,
						mgr.RegisterSetting(path, defaultValue, string.Empty, string.Empty, null, null)
					);

				register(LocalTargetSettings.GvlModuleDiagnosticsPath, false);

				return localSettings;
			}
		);
	}
}
