/*
 * Declares the services the client reaches through one object: device adapters, the engine, and
 * mapping variables.
 */
#define CODE_ANALYSIS
namespace Iec104.Client
{
    using DeviceBinding;
    using DeviceBinding.Mappings;
    using PELTELOR.ElreVia.Core;

    internal interface IDependencies
    {
        IDeviceAdapterFactory DeviceAdapterFactory { get; }

        IEngine Engine { get; }

        IMappingVariableFactory MappingVariableFactory { get; }
    }
}
