namespace Dnp3.Server
{
    using DeviceBinding;
    using DeviceBinding.Mappings;
    using _3S.ElreVia.Core;
    using _3S.ElreVia.Core.Objects;
    
    /// <summary>
    /// Access to the engine, object manager and factories the verifiers use, such as the mapping
    /// variable factory for dead band resolution.
    /// </summary>
    internal interface IDependencies
    {
        IEngine Engine { get; }
    
        IObjectManager ObjectMgr { get; }
        
        IMappingVariableFactory MappingVariableFactory { get; }
        
        IDeviceAdapterFactory DeviceAdapterFactory { get; }
    }
}
