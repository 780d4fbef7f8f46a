using System.Drawing;

namespace Evsatro.Utilities
{
    /// <summary>
    /// The OEM customization that the product applies at start, read by the forms and the crash report.
    /// </summary>
    public static class ProductOEMCustomization
    {
        public static string Name { get; set; }

        public static string CompanyName { get; set; }

        public static string VendorId { get; set; }

        public static bool IsVeltebex { get; set; }

        public static bool IsWelderaElectronics { get; set; }

        public static Icon Icon { get; set; }

        public static Icon FormIcon { get; set; }

        public static Image CompanyLogo { get; set; }
    }
}
