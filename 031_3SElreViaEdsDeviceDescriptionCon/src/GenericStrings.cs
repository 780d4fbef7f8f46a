/*
 * Serves the converter's localized messages and its display name and file filter. Each property
 * asks one shared ResourceManager for the entry with its own name, in the culture held by Culture.
 * The manager is built on first use from the embedded resource of this class's assembly, and every
 * later read reuses it.
 */
using System.Globalization;
using System.Resources;

namespace PELTELOR.ElreVia.EdsDeviceDescriptionConverter
{
    /// <summary>
    /// The converter's texts, read from GenericStrings.resx.
    /// </summary>
    internal class GenericStrings
    {
        private static ResourceManager s_resourceManager;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (s_resourceManager == null)
                    s_resourceManager = new ResourceManager("PELTELOR.ElreVia.EdsDeviceDescriptionConverter.GenericStrings", typeof(GenericStrings).Assembly);
                return s_resourceManager;
            }
        }

        /// <summary>
        /// When Culture is null, ResourceManager looks the entry up in the current UI culture of
        /// the thread.
        /// </summary>
        internal static CultureInfo Culture { get; set; }

        internal static string UnkownCIPDeviceClass
        {
            // GetString returns null when no entry of this name exists in the resource or its
            // fallback cultures.
            get { return ResourceManager.GetString("UnkownCIPDeviceClass", Culture); }
        }

        internal static string DeviceNetModularNotSupported
        {
            get { return ResourceManager.GetString("DeviceNetModularNotSupported", Culture); }
        }

        internal static string ErrorReadingCIPEDS
        {
            get { return ResourceManager.GetString("ErrorReadingCIPEDS", Culture); }
        }

        internal static string EtherNetIPChassisNotSupported
        {
            get { return ResourceManager.GetString("EtherNetIPChassisNotSupported", Culture); }
        }

        internal static string EtherNetIPModularWithoutConnectionManager
        {
            get { return ResourceManager.GetString("EtherNetIPModularWithoutConnectionManager", Culture); }
        }

        internal static string EdsDeviceDescriptionConverter_Name
        {
            get { return ResourceManager.GetString("EdsDeviceDescriptionConverter_Name", Culture); }
        }

        internal static string EdsDeviceDescriptionConverter_Filter
        {
            get { return ResourceManager.GetString("EdsDeviceDescriptionConverter_Filter", Culture); }
        }
    }
}
