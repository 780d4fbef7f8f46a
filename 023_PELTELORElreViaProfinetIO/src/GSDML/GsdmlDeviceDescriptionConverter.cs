namespace PELTELOR.ElreVia.ProfinetIO.GSDML
{
    /// <summary>
    /// Converts GSDML files (PROFINET device descriptions) into device descriptions of the
    /// device repository.
    /// </summary>
    internal class GsdmlDeviceDescriptionConverter
    {
        /// <summary>
        /// The key under which a converted description keeps its GSDML file.
        /// </summary>
        internal const string NATIVE_DESCRIPTION = "NativeDeviceDescription";

        /// <summary>
        /// Descriptions are created for the PNIO2 configuration, which the config controller keeps
        /// up to date on device updates.
        /// </summary>
        internal static bool createPNIO2 = true;
    }
}
