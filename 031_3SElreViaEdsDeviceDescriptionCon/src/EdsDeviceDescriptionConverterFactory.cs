using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.EdsDeviceDescriptionConverter
{
    /// <summary>
    /// Factory the device repository uses to import EDS description files.
    /// </summary>
    [TypeGuid("{9A41D2C5-7E0B-4C83-B6F2-18E5A3D97C04}")]
    public class EdsDeviceDescriptionConverterFactory : IDeviceDescriptionConverterFactory
    {
        public string Name
        {
            get { return GenericStrings.EdsDeviceDescriptionConverter_Name; }
        }

        public string FileFilter
        {
            get { return GenericStrings.EdsDeviceDescriptionConverter_Filter; }
        }

        /// <summary>
        /// Returns a fresh converter on every call, so separate imports never share state.
        /// </summary>
        public IDeviceDescriptionConverter Create()
        {
            return new EdsDeviceDescriptionConverter();
        }
    }
}
