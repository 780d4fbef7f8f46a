/*
 * Reads three integer memory-layout target settings for a given device. On first use the three
 * paths are registered with the target settings manager, each with default 0, and the results are
 * kept in a private dictionary keyed by path. Each public getter looks up the registered setting
 * for its path, fetches the device's target settings by identification, and asks the setting for
 * its integer value.
 */
namespace MemoryConsumption.LocalTargetSettings
{
    using System;
    using System.Collections.Generic;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Device;
    using PELTELOR.ElreVia.Core.TargetSettings;

    [TypeGuid("{99313FD7-3509-4F0F-BBEA-9C37D9871085}")]
    public class LocalTargetSettings : ITargetSettingsUser
    {
        private const string PersistentAndRetentiveSumPath = "memory-layout\\total-sum-areas";
        private const string SymbolicAreaMaximalSizePath = @"memory-layout\areas\area_0\maximal-area-size";
        private const string CodeAreaMaximalSizePath = @"memory-layout\areas\area_6\maximal-area-size";

        /// <summary>
        /// Registration runs once, on the first GetIntValue call, so AP.Deps must be resolvable by
        /// then; every later call reuses the same dictionary.
        /// </summary>
        private static readonly Lazy<TargetSettings> Settings = new Lazy<TargetSettings>(() =>
        {
            var localSettings = new TargetSettings();
            var mgr = AP.Deps.TargetSettingsManager;
            RegisterSetting(CodeAreaMaximalSizePath, 0, mgr, localSettings);
            RegisterSetting(SymbolicAreaMaximalSizePath, 0, mgr, localSettings);
            RegisterSetting(PersistentAndRetentiveSumPath, 0, mgr, localSettings);
            return localSettings;
        });

        public static int GetPersistentAndRetentiveAreasSum(IDeviceIdentification deviceIdentification)
        {
            return GetIntValue(deviceIdentification, PersistentAndRetentiveSumPath);
        }

        public static int GetSymbolicAreaMaximalSize(IDeviceIdentification deviceIdentification)
        {
            return GetIntValue(deviceIdentification, SymbolicAreaMaximalSizePath);
        }

        public static int GetCodeAreaMaximalSize(IDeviceIdentification deviceIdentification)
        {
            return GetIntValue(deviceIdentification, CodeAreaMaximalSizePath);
        }

        private static int GetIntValue(IDeviceIdentification deviceIdentification, string path)
        {
            // The indexer throws if the path was not registered; only the three path constants
            // above are.
            var setting = Settings.Value[path];
            var targetSettings = AP.Deps.TargetSettingsManager.Settings.GetTargetSettingsById(deviceIdentification);
            return setting.GetIntValue(targetSettings);
        }

        private static void RegisterSetting(string path, object defaultValue, ITargetSettingsManager3 mgr, TargetSettings settings)
        {
            Version minVersion = null;
            Version maxVersion = null;
            // The version bounds passed here are null, along with two empty strings, for every
            // setting.
            var setting = mgr.CreateSetting(path, defaultValue, string.Empty, string.Empty, minVersion, maxVersion);
            settings.Add(path, setting);
        }

        /// <summary>
        /// Only gives the dictionary type a short private name and adds no behaviour.
        /// </summary>
        private class TargetSettings : Dictionary<string, IRegisteredTargetSetting>
        { }
    }
}
