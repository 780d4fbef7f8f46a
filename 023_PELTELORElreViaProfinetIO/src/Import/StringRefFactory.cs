using PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder;
using PELTELOR.ElreVia.ProfinetIO.GSDML_Schema;

namespace PELTELOR.ElreVia.ProfinetIO.Import
{
    /// <summary>
    /// Creates the texts of a device description from the texts of its GSDML file.
    /// </summary>
    internal class StringRefFactory
    {
        private readonly IBuilder3 builder;
        private readonly ISO15745Profile gsd;

        internal StringRefFactory(IBuilder3 builder, ISO15745Profile gsd)
        {
            this.builder = builder;
            this.gsd = gsd;
        }

        /// <summary>
        /// A text with the given identifier and default text.
        /// </summary>
        internal IBuilderStringRef GetStringRef(string identifier, string text)
        {
            return builder.AddStringRef(string.Empty, identifier, text);
        }
    }
}
