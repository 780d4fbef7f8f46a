using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.EdsDeviceDescriptionConverter
{
    /// <summary>
    /// Factory the device repository uses to import EDS description files.
    /// </summary>
    [TypeGuid("{1ce4a9c1-37d3-496c-9e80-cd99ad3807ee}")]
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
