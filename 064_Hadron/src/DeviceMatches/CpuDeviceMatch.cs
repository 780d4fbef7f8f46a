/*
 * Recognises one CPU device by its identification id and picks the connector whose interface
 * string matches, for use in device matching.
 */
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;
using DeviceBinding;

namespace Hadron.DeviceMatches
{
    [TypeGuid("{EDE7B7F4-B75C-4CDC-8D2B-E25464CA4D6E}")]
    class CpuDeviceMatch : InternalPoints.IInternalPointsDeviceMatch, IDeviceMatch
    {
        public bool IsMatch(IDeviceIdentification deviceIdentification)
        {
            // Both conditions must hold: an identification that also implements
            // IModuleIdentification is rejected even when its id matches.
            return deviceIdentification.Id == "074B HX3040" && deviceIdentification is IModuleIdentification == false;
        }

        public IConnector FindConnector(IConnectorCollection connectorCollection)
        {
            // Returns the first connector with the matching interface, or null when none matches
            // or the collection is empty.
            return
                connectorCollection.Cast<IConnector>()
                    .FirstOrDefault(
                        conn => conn.Interface == "Nexto.HX3040");
        }
    }
}
