/*
 * Gives typed access to the texts of Strings.resx for this plug-in. The ResourceManager is created
 * on first use and reused, and each property looks up its own name as the key with the optional
 * Culture.
 */
using System.Globalization;
using System.Resources;

namespace Iec104.Client
{
    /// <summary>
    /// Strongly typed access to the texts in Strings.resx.
    /// </summary>
    internal static class Strings
    {
        private static ResourceManager _resourceManager;

        internal static ResourceManager ResourceManager
            => _resourceManager ??= new ResourceManager("Iec104.Client.Strings", typeof(Strings).Assembly);

        /// <summary>
        /// Culture for the lookups; null follows the current UI culture.
        /// </summary>
        internal static CultureInfo Culture { get; set; }

        /// <summary>
        /// nameof ties the key to the property name, so renaming a property also renames the key it
        /// looks up. The resx entry must then be renamed with it, because an unknown key returns
        /// null.
        /// </summary>
        internal static string Iec104ServerMapping_Size => ResourceManager.GetString(nameof(Iec104ServerMapping_Size), Culture);

        internal static string Iec104ServerMapping_Range => ResourceManager.GetString(nameof(Iec104ServerMapping_Range), Culture);

        internal static string SectorMapping_PageName => ResourceManager.GetString(nameof(SectorMapping_PageName), Culture);

        internal static string SectorDataLinkLayer_PageName => ResourceManager.GetString(nameof(SectorDataLinkLayer_PageName), Culture);

        internal static string SectorApplicationLayer_PageName => ResourceManager.GetString(nameof(SectorApplicationLayer_PageName), Culture);

        internal static string ControlledStationDataLinkLayer_PageName => ResourceManager.GetString(nameof(ControlledStationDataLinkLayer_PageName), Culture);
    }
}
