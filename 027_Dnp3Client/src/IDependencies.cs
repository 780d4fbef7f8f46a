using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.DeviceObject;
using DeviceBinding;
using DeviceBinding.Mappings;
using Dnp3.Client.Bindings.Verifiers;

namespace Dnp3.Client
{
    /// <summary>
    /// Services this plug-in takes from the host environment, gathered behind one interface.
    /// </summary>
    internal interface IDependencies
    {
        IEngine Engine { get; }
        IDeviceAdapterFactory DeviceAdapterFactory { get; }
        IMappingVariableFactory MappingVariableFactory { get; }
        IObjectManager ObjectMgr { get; }
    }
}
