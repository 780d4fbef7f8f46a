/*
 * Looks up localized messages in this assembly's Strings resources, each property reading the
 * entry whose key is its own name.
 */
namespace LantaLor
{
    using System.Globalization;
    using System.Resources;

    /// <summary>
    /// Access to the texts of Strings.resx.
    /// </summary>
    internal static class Strings
    {
        private static ResourceManager resourceManager;

        internal static ResourceManager ResourceManager
        {
            // Created on first access and cached in resourceManager for every later lookup.
            get { return resourceManager ?? (resourceManager = new ResourceManager("LantaLor.Strings", typeof(Strings).Assembly)); }
        }

        /// <summary>
        /// When null, GetString uses the current UI culture. GetString returns null when no
        /// resource set holds the key.
        /// </summary>
        internal static CultureInfo Culture { get; set; }

        internal static string HX3040Data_RackPositionError => ResourceManager.GetString(nameof(HX3040Data_RackPositionError), Culture);

        internal static string HX8000Data_IncompatibleCabletype => ResourceManager.GetString(nameof(HX8000Data_IncompatibleCabletype), Culture);

        internal static string HX8000Data_RackPositionError => ResourceManager.GetString(nameof(HX8000Data_RackPositionError), Culture);

        internal static string HXData_NoMultipleRacks => ResourceManager.GetString(nameof(HXData_NoMultipleRacks), Culture);

        internal static string NotConnected => ResourceManager.GetString(nameof(NotConnected), Culture);
    }
}
