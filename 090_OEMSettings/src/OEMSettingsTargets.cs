/*
 * Looks up setting values by key, first among target-specific settings whose device criteria match
 * the given identification, then in the default settings. The parameterless constructor starts
 * with empty collections, and the other rejects null for either one.
 */
#nullable enable
using System.Collections.Generic;
using PELTELOR.ElreVia.SettingsManagement;
using PELTELOR.ElreVia.Core.Device;
using CommunityToolkit.Diagnostics;
using CdsObjectsHelper.Devices;

namespace OEMSettings
{
    class OEMSettingsTargets
    {
        private readonly Settings defaultSettings;

        private readonly SettingsByTarget targetSettings;

        public OEMSettingsTargets() : this(new Settings(), new SettingsByTarget())
        {
        }

        public OEMSettingsTargets(Settings? defaultSettings, SettingsByTarget? targetSettings)
        {
            Guard.IsNotNull(defaultSettings, nameof(defaultSettings));
            Guard.IsNotNull(targetSettings, nameof(targetSettings));

            this.defaultSettings = defaultSettings;
            this.targetSettings = targetSettings;
        }

        public bool TryGetDefaultValue(string key, out object? value)
        {
            return defaultSettings.TryGetValue(key, out value);
        }

        public bool TryGetTargetValue(IDeviceIdentification targetIdentification, string key, out object? value)
        {
            Guard.IsNotNull(targetIdentification, nameof(targetIdentification));
            Guard.IsNotNull(key, nameof(key));

            // Entries are tried in targetSettings enumeration order. The first matching entry that
            // also holds the key wins, and a matching entry without the key does not stop the
            // search.
            foreach (KeyValuePair<MatchDeviceCriteria, Settings> entry in targetSettings)
            {
                MatchDeviceCriteria criteria = entry.Key;
                Settings settings = entry.Value;
                if (criteria.Invoke(targetIdentification) && settings.TryGetValue(key, out value))
                {
                    return true;
                }
            }

            // Reached when no matching entry holds the key, including when targetSettings is
            // empty.
            return defaultSettings.TryGetValue(key, out value);
        }
    }
}
