using PELTELOR.ElreVia.Core.Device;

namespace ProjectUpdate
{
    /// <summary>
    /// A controller family's rules for which targets and profiles a target update may move to.
    /// </summary>
    public interface ITargetUpdateConstraints
    {
        bool IsAcceptedDevice(IDeviceIdentification currentPlc, IDeviceIdentification newPlc);

        bool IsAcceptedProfile(IDeviceIdentification currentPlc, string profileName, bool isClusterRedundancyEnabled);
    }
}
