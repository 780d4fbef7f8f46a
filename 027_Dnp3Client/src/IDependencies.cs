/*
 * Bundles the engine, device adapter factory, mapping variable factory and object manager as
 * read-only properties of one internal interface.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using DeviceBinding;
using DeviceBinding.Mappings;
using Dnp3.Client.Bindings.Verifiers;

namespace Dnp3.Client
{
    internal interface IDependencies
    {
        IEngine Engine { get; }
        IDeviceAdapterFactory DeviceAdapterFactory { get; }
        IMappingVariableFactory MappingVariableFactory { get; }
        IObjectManager ObjectMgr { get; }
    }
}
