using PELTELOR.ElreVia.CanEdsFile;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
    /// <summary>
    /// Supplies the EDS file of the devices it matches, in place of the file the device description names.
    /// </summary>
    public interface ICANEdsFactory
    {
        bool GetMatch(IDeviceObject device);

        ICanEdsFile GetEdsFile(IDeviceObject device);
    }
}
