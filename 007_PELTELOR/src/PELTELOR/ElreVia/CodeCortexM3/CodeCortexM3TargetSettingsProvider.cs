/*
 * Registers one boolean target setting, "codegenerator\\clang" with default false, with the shared
 * target settings manager once all system instances exist. The returned registration is stored by
 * its path, and the Clang property reads it back from there. Clang works only after
 * OnAllSystemInstancesAvailable has filled the dictionary.
 */
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Utilities;


namespace PELTELOR.ElreVia.CodeCortexM3
{
    [TypeGuid("{09FBDBB7-EB91-487F-B04A-1B2AEBE4CD64}")]
    [SystemInterface("_3S.ElreVia.CodeCortexM3.TargetSettings.ITargetSettingsProvider")]
    internal class CodeCortexM3TargetSettingsProvider : ISystemInstanceRequiresInitialization
    {

        #region Properties

        /// <summary>
        /// Keyed by each registration's Path, so later lookups must use the exact registered path
        /// string.
        /// </summary>
        private LDictionary<string, IRegisteredTargetSetting> TargetSettings { get; } = new LDictionary<string, IRegisteredTargetSetting>();

        #endregion

        #region ITargetSettingsProvider

        public void OnAllSystemInstancesAvailable()
        {
            RegisterLocalSettings();
        }

        private void RegisterLocalSettings()
        {
            AddSetting(APEnvironment.TargetSettingsMgr.RegisterSetting("codegenerator\\clang", false, "For internal use only.", string.Empty, null, null));
        }

        // auxiliary methods to create settings
        private void AddSetting(IRegisteredTargetSetting setting) { TargetSettings.Add(setting.Path, setting); }
        /// <summary>
        /// The key here must match the literal path passed to RegisterSetting in
        /// RegisterLocalSettings character for character, including the doubled backslash escape.
        /// </summary>
        internal IRegisteredTargetSetting Clang { get { return TargetSettings["codegenerator\\clang"]; } }

        #endregion

    }

}
