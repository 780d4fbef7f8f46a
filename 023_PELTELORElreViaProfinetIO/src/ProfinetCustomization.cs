namespace PELTELOR.ElreVia.ProfinetIO
{
    /// <summary>
    /// Which steps the config controller takes on a build: validating the configurations and
    /// adapting them to the devices. Both are on in the standard product.
    /// </summary>
    internal static class ProfinetCustomization
    {
        internal static bool IsValidationEnabled
        {
            get { return true; }
        }

        internal static bool IsAdaptConfigEnabled
        {
            get { return true; }
        }

        /// <summary>
        /// Whether the GSDML import maps the inputs and outputs of a submodule as one struct
        /// each; the standard product maps each data item.
        /// </summary>
        internal static bool IsStructuredIOEnabled
        {
            get { return false; }
        }
    }
}
