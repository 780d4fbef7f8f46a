/*
 * Exposes the culture used for resource lookups as a settable property backed by resourceCulture.
 */
using System.Globalization;
using System.Resources;
namespace PELTELOR.ElreVia.DeviceEditorJ1939
{
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses")]
    internal sealed partial class Strings
    {
        public static System.Globalization.CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }
    }
}
