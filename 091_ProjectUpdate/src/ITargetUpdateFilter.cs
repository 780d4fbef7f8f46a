using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;

namespace ProjectUpdate
{
    /// <summary>
    /// Lists the devices a target may be updated to.
    /// </summary>
    public interface ITargetUpdateFilter
    {
        IEnumerable<IDeviceDescription> FilterTargets(IDeviceIdentification targetIdentification, bool isRedundant);
    }
}
