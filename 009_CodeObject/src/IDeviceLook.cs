/*
 * Declares device checks. IsDevice accepts five kinds of input: an identification, a stub, a
 * device object, a tree node and manager info. HasDevice and GetDevicesFrom ask about devices
 * relative to a reference stub.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;

namespace CodeObject {
    public interface IDeviceLook {
        bool IsDevice(IDeviceIdentification deviceIdentification);
        bool IsDevice(IMetaObjectStub       stub);
        bool IsDevice(IDeviceObject         device);
        bool IsDevice(IPSNode               node);
        bool IsDevice(IDeviceManagerInfo    info);

        bool                    HasDevice(IMetaObjectStub referenceStub);
        IEnumerable<IMetaObjectStub> GetDevicesFrom(IMetaObjectStub referenceStub);
    }
}
