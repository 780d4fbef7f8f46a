/*
 * Decides from a device identification whether the device plays the target, bus, CPU or module
 * role in a set.
 */
using PELTELOR.ElreVia.Core.Device;

namespace NextoSet
{
    public interface INextoSetMatchCriteria
    {
        bool IsTargetDevice(IDeviceIdentification deviceIdentification);

        bool IsBusDevice(IDeviceIdentification deviceIdentification);

        bool IsCpuDevice(IDeviceIdentification deviceIdentification);

        bool IsModuleDevice(IDeviceIdentification deviceIdentification);
    }
}
