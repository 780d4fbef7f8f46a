using PELTELOR.ElreVia.DeviceObject;

namespace CdsObjectsHelper.Devices.Services
{
    /// <summary>
    /// Finds a module description in the newest matching device.
    /// </summary>
    public interface IGetNewestModuleDescription
    {
        IDeviceDescription Execute(int deviceType, string deviceId, string moduleId);

        IDeviceDescription Execute(int deviceType, string deviceId, string deviceSemanticVersion, string moduleId);
    }
}
