namespace CodeBase.Extensions
{
    using System.Diagnostics.CodeAnalysis;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.Core.TargetSettings;

    /// <summary>
    /// Defines the <see cref="TargetSettingsManagerExtension" /> class
    /// used to customize standard ELREVIA object.
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.OrderingRules", "SA1201:ElementsMustAppearInTheCorrectOrder", Justification = "TODO: Fix and remove this when possible.")]
    public static class TargetSettingsManagerExtension
    {
        /// <summary>
        /// Helper to retrieve the setting value for a specific setting.
        /// </summary>
        /// <param name="deviceSettings">
        /// Instance of <see cref="ITargetSettings"/>.
        /// </param>
        /// <param name="path">
        /// Path to the setting in the TargetSettings.
        /// </param>
        /// <param name="defaultValue">
        /// Default value if the setting could not be retrieved, because it has not yet been registered.
        /// </param>
        /// <returns>
        /// Value of the setting or default value if the setting could not be retrieved.
        /// </returns>
        public static int GetSettingValue(this ITargetSettings deviceSettings, string path, int defaultValue)
        {
            // RegisterSetting is called on every lookup with defaultValue, so the default applies
            // when the device settings do not hold the path.
            return AP.Deps.TargetSettingsMgr.RegisterSetting(path, defaultValue).GetIntValue(deviceSettings);
        }

        /// <summary>
        /// Helper to retrieve the setting value for a specific setting.
        /// </summary>
        /// <param name="deviceSettings">
        /// Instance of <see cref="ITargetSettings"/>.
        /// </param>
        /// <param name="path">
        /// Path to the setting in the TargetSettings.xml.
        /// </param>
        /// <param name="defaultValue">
        /// Default value if the setting could not be retrieved, because it has not yet been registered.
        /// </param>
        /// <returns>
        /// Value of the setting or default value if the setting could not be retrieved.
        /// </returns>
        public static bool GetSettingValue(this ITargetSettings deviceSettings, string path, bool defaultValue)
        {
            // This is the bool counterpart of the int overload and follows the same
            // register-then-read pattern.
            return AP.Deps.TargetSettingsMgr.RegisterSetting(path, defaultValue).GetBoolValue(deviceSettings);
        }

        /// <summary>
        /// Gets the setting boolean value from Target settings.
        /// </summary>
        /// <param name="targetSettingsMgr">Instance of <see cref="ITargetSettingsManager"/>.</param>
        /// <param name="referenceStub">MetaObjectStub to get the Target settings from.</param>
        /// <param name="path">Path to the setting in the TargetSettings.</param>
        /// <returns>The setting boolean value.</returns>
        public static bool GetSettingBooleanValueFrom(
            this ITargetSettingsManager targetSettingsMgr,
            IMetaObjectStub referenceStub,
            string path)
        {
            // The settings are those of the PLC device found for referenceStub, not of the stub
            // itself.
            var deviceIdentification = CodeObject.Finder.GetPlcDeviceIdentificationFrom(referenceStub);
            var deviceSettings = targetSettingsMgr.Settings.GetTargetSettingsById(deviceIdentification);

            // Unlike the overloads above, the setting is read through the provider without
            // registering it, so no default is given here.
            return TargetSettingsProvider.GetSetting(path).GetBoolValue(deviceSettings);
        }

        /// <summary>
        /// Gets the TargetSettingsProvider system instance.
        /// </summary>
        private static ITargetSettingsProvider TargetSettingsProvider
        {
            // The system instance is fetched on every access and is not cached.
            get => ComponentManager.Singleton.GetSystemInstance<ITargetSettingsProvider>();
        }
    }
}
