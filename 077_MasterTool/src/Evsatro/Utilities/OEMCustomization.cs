using System.Xml.Linq;

namespace Evsatro.Utilities
{
    /// <summary>
    /// The product values of the OEM customization file.
    /// </summary>
    public class OEMCustomization
    {
        readonly XElement _document;

        public OEMCustomization(string path)
        {
            _document = XElement.Load(path);
        }

        public string CompanyName => (string)_document.Element(nameof(CompanyName));

        public string ProductName => (string)_document.Element(nameof(ProductName));

        public string VendorId => (string)_document.Element(nameof(VendorId));

        public bool IsVeltebex => (bool?)_document.Element(nameof(IsVeltebex)) ?? false;

        public bool IsWelderaElectronics => (bool?)_document.Element(nameof(IsWelderaElectronics)) ?? false;

        /// <summary>
        /// Loads the OEM customization file beside the program (CodeBase.Customization.Oem.OemFilePath).
        /// </summary>
        public static OEMCustomization LoadFromDefaultPath()
        {
            return new OEMCustomization(CodeBase.Customization.Oem.OemFilePath);
        }
    }
}
