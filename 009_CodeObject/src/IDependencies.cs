using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.DeviceObject;

namespace CodeObject {
    /// <summary>
    /// Services of the platform that the helpers reach through AP.Deps.
    /// </summary>
    internal interface IDependencies {
        IDeviceRepository3 DeviceRepository { get;}
        IEngine Engine { get; }
        IObjectManager8 ObjectMgr { get; }
    }
}
