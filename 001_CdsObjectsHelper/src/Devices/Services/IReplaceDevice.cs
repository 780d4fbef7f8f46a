using PELTELOR.ElreVia.Core.Device;
using CodeObject;

namespace CdsObjectsHelper.Devices.Services
{
    /// <summary>
    /// Replaces a device in the project by another device.
    /// </summary>
    public interface IReplaceDevice
    {
        void Execute(ObjectRef deviceRef, IDeviceIdentification newIdentification);
    }
}
