/*
 * Groups the device repository, engine and object manager services behind one internal interface.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;

namespace CodeObject {
    internal interface IDependencies {
        IDeviceRepository3 DeviceRepository { get;}
        IEngine Engine { get; }
        IObjectManager8 ObjectMgr { get; }
    }
}
