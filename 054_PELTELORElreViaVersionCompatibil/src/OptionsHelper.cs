using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.VersionCompatibilityManager
{
    /// <summary>
    /// Static access to the settings of the version compatibility manager: the user option that
    /// asks for the check on load, and the profile the primary project was last saved with.
    /// </summary>
    internal abstract class OptionsHelper
    {
        private static readonly string CHECK_FOR_ALL_UPDATES_ON_LOAD = "CheckForAllUpdatesOnLoad";
        private static readonly string PROFILE = "Profile";
        private static readonly string SUB_KEY = "{52258C9D-9E3E-411E-A8D1-4BFCA72D98E4}";

        /// <summary>
        /// True when the environment check runs after every project load; true when never set.
        /// </summary>
        public static bool CheckForAllUpdatesOnLoad
        {
            get
            {
                IOptionKey key = APEnvironment.OptionStorage.GetRootKey(OptionRoot.User).CreateSubKey(SUB_KEY);
                return key.HasValue(CHECK_FOR_ALL_UPDATES_ON_LOAD, typeof(bool)) ? (bool)key[CHECK_FOR_ALL_UPDATES_ON_LOAD] : true;
            }
            set
            {
                APEnvironment.OptionStorage.GetRootKey(OptionRoot.User).CreateSubKey(SUB_KEY)[CHECK_FOR_ALL_UPDATES_ON_LOAD] = value;
            }
        }

        /// <summary>
        /// Records the active profile in the project options, so the saved project names the
        /// environment it was checked against.
        /// </summary>
        public static void UpdateCurrentProfile()
        {
            APEnvironment.OptionStorage.GetRootKey(OptionRoot.Project).CreateSubKey(SUB_KEY)[PROFILE] = APEnvironment.ProfileName;
        }
    }
}
