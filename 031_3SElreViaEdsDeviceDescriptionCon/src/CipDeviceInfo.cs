using PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder;

namespace PELTELOR.ElreVia.EdsDeviceDescriptionConverter
{
    /// <summary>
    /// One imported device: the parsed EDS data and the builder holding its description.
    /// </summary>
    public class CipDeviceInfo
    {
        public IBuilder7 Builder { get; set; }

        public CipDevice Device { get; set; }
    }
}
