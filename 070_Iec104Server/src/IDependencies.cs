namespace Iec104.Server
{
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Objects;
    using DeviceBinding;
    using DeviceBinding.Mappings;

    /// <summary>
    /// Defines methods for dependency creation and services.
    /// </summary>
    internal interface IDependencies
    {
        /// <summary>
        /// Gets the DeviceAdapterFactory instance.
        /// </summary>
        IDeviceAdapterFactory DeviceAdapterFactory { get; }

        /// <summary>
        /// Gets the Engine instance.
        /// </summary>
        IEngine Engine { get; }

        /// <summary>
        /// Gets the MappingVariableFactory instance.
        /// </summary>
        IMappingVariableFactory MappingVariableFactory { get; }

        /// <summary>
        /// Gets the ObjectManager instance.
        /// </summary>
        IObjectManager ObjectMgr { get; }
    }
}
