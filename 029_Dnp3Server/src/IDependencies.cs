/*
 * Declares four read-only services that one implementation supplies together to code in this
 * assembly: the engine, the object manager, the mapping variable factory and the device adapter
 * factory.
 */
namespace Dnp3.Server
{
    using DeviceBinding;
    using DeviceBinding.Mappings;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Objects;
    
    internal interface IDependencies
    {
        IEngine Engine { get; }
    
        IObjectManager ObjectMgr { get; }
        
        IMappingVariableFactory MappingVariableFactory { get; }
        
        IDeviceAdapterFactory DeviceAdapterFactory { get; }
    }
}
