using PELTELOR.ElreVia.DeviceObject;

namespace CdsObjectsHelper.Devices.Services
{
    /// <summary>
    /// Keeps a given name or derives one from device info.
    /// </summary>
    public interface IResolveDeviceBaseName
    {
        string Execute(string candidateName, IDeviceInfo deviceInfo);
    }
}
