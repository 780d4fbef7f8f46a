using PELTELOR.ElreVia.DeviceObject;

namespace CdsObjectsHelper.Devices.Services
{
    /// <summary>
    /// Finds the newest device description that matches.
    /// </summary>
    public interface IGetNewestDeviceDescription
    {
        IDeviceDescription Execute(int deviceType, string deviceId);

        IDeviceDescription Execute(int deviceType, string deviceId, string deviceSemanticVersion);

        IDeviceDescription Execute(MatchDeviceCriteria criteria);
    }
}
