/*
 * Static helpers that lead from a reference device stub to the IEC 61850 server stubs below it and
 * wrap them for checking. GetIec61850ServerFrom searches the children of every Ethernet connector
 * of the reference stub. GetIEC61850Devices wraps each found stub in an IEC61850Device. That
 * constructor then calls GetCustomItems to reach the stored project description.
 */
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using CodeBase.Extensions;
using CodeBus.IEC61850;
using CodeObject;
using System.Collections.Generic;
using System.Linq;
using Evsatro.Devices;
using static Hadron.AP;

namespace Hadron.Iec61850
{
    public static class Helper
    {
        public static IEnumerable<IMetaObjectStub> GetIec61850ServerFrom(IMetaObjectStub referenceStub)
        {
             // The query is lazy, so the connectors and children are searched again each time the
             // result is enumerated.
             return
                    from ethConnector in referenceStub.GetEthConnectorsFrom()
                    from child in CodeBase.Extensions.MetaObjectStubExtension.GetChildren(ethConnector)
                    where IEC61850Server.DeviceLook.IsDevice(child)
                    select child;
        }

        public static ICustomItemList GetCustomItems(IMetaObjectStub iec61850Stub)
        {
            var deviceObj = iec61850Stub.To<IDeviceObject>(false);
            var connectors = deviceObj?.Connectors;

            // A stub that is not a device object, or has no connectors, yields null instead of
            // throwing.
            if (connectors == null)
                return null;

            // Only the connector fetched with 512 is used; if it is absent, null is returned.
            return connectors.GetConnector(512)?.CustomItems;
        }

        public static IEnumerable<IEC61850Device> GetIEC61850Devices(IMetaObjectStub referenceStub)
        {
            var iec61850Stubs = Helper.GetIec61850ServerFrom(referenceStub);

            // Iterator: one device wrapper is built per server stub, freshly on each enumeration.
            foreach (var iec61850Stub in iec61850Stubs)
            {
                yield return new IEC61850Device(iec61850Stub);
            }
        }
    }
}
