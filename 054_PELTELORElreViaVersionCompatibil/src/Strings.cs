/*
 * Gives typed access to four localized texts of the version compatibility manager. Each property
 * looks its key up through one ResourceManager bound to this assembly's Strings resources, in the
 * culture held in Culture. A key that is in no fallback culture returns null.
 */
using System.Globalization;
using System.Resources;

namespace PELTELOR.ElreVia.VersionCompatibilityManager
{
    /// <summary>
    /// Access to the texts of Strings.resx.
    /// </summary>
    internal static class Strings
    {
        static ResourceManager s_resourceManager;

        internal static ResourceManager ResourceManager
        {
            get { return s_resourceManager ?? (s_resourceManager = new ResourceManager("PELTELOR.ElreVia.VersionCompatibilityManager.Strings", typeof(Strings).Assembly)); }
        }

        /// <summary>
        /// While this is null, lookups use the current UI culture, as ResourceManager.GetString
        /// does.
        /// </summary>
        internal static CultureInfo Culture { get; set; }

        internal static string ErrorProviderInitFailed { get { return ResourceManager.GetString("ErrorProviderInitFailed", Culture); } }

        internal static string ErrorSavingTheFollowingItems { get { return ResourceManager.GetString("ErrorSavingTheFollowingItems", Culture); } }

        internal static string NoChanges { get { return ResourceManager.GetString("NoChanges", Culture); } }

        internal static string UsingNewestVersions { get { return ResourceManager.GetString("UsingNewestVersions", Culture); } }
    }
}
