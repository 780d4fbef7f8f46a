/*
 * Given any object, finds the controller device it belongs to, then returns the child devices of
 * that controller's explicit connectors. A connector counts only if it passes the
 * explicit-connector check with 60000, and a child counts only if it matches the MMS client device
 * type and id. An object with no controller yields an empty list.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using CodeObject;
using System.Collections.Generic;
using System.Linq;

namespace MMS.Client
{
    /// <summary>
    /// Finds the MMS client devices sitting under explicit connectors of the controller that the given object belongs to.
    /// </summary>
    [TypeGuid("{B1F3A0D2-8E6C-4F5B-9A7B-3F5D7E8A9B0C}")]
    public class GetMmsClientDevices : IGetMmsClientDevices
    {
        public IList<IMetaObjectStub> Execute(IMetaObjectStub referenceStub)
        {
            IMetaObjectStub plcStub = referenceStub.GetPlcDeviceFrom();
            // Objects outside any controller get a fresh empty list rather than null, so callers
            // can apply FirstOrDefault directly.
            if (plcStub == null)
            {
                return new List<IMetaObjectStub>();
            }
            return Devicer.GetExplicitConnectors(plcStub)
                .Where(explicitConn => Devicer.IsExplicitConnector(explicitConn, 60000))             
                .SelectMany(explicitConn => explicitConn.GetChildren<IDeviceObject>(), (explicitConn, child) => new { explicitConn, child})
                .Where(b => Devicer.IsDevice(b.child, MmsConstants.ClientDeviceType, MmsConstants.ClientDeviceId))
                .Select(b => b.child)
                .ToList();
        }


    }
}
