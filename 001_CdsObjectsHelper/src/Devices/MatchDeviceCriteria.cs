using PELTELOR.ElreVia.Core.Device;

namespace CdsObjectsHelper.Devices
{
    /// <summary>
    /// Tells whether a device identification is one that a rule applies to.
    /// </summary>
    public delegate bool MatchDeviceCriteria(IDeviceIdentification deviceIdentification);
}
