using PELTELOR.ElreVia.DeviceObject;

namespace CdsObjectsHelper.Devices.Services
{
    /// <summary>
    /// Derives an identifier base name from device info.
    /// </summary>
    public interface IGetDeviceBaseName
    {
        string Execute(IDeviceInfo deviceInfo);
    }
}
