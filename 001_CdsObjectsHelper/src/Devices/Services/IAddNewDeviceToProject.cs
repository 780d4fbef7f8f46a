using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;
using CodeObject;

namespace CdsObjectsHelper.Devices.Services
{
    /// <summary>
    /// Adds a new device object under a parent, chosen by identification, description or match criteria.
    /// </summary>
    public interface IAddNewDeviceToProject
    {
        ObjectRef Execute(ObjectRef parentRef, string baseName, IDeviceIdentification deviceIdentification);

        ObjectRef Execute(ObjectRef parentRef, string baseName, IDeviceDescription deviceDescription);

        ObjectRef Execute(ObjectRef parentRef, string baseName, int deviceType, string deviceId);

        ObjectRef Execute(ObjectRef parentRef, string baseName, int deviceType, string deviceId, string deviceSemanticVersion);

        ObjectRef Execute(ObjectRef parentRef, string baseName, MatchDeviceCriteria criteria);
    }
}
