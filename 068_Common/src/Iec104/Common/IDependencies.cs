using DeviceBinding;

namespace Iec104.Common
{
    /// <summary>
    /// Defines the plugin dependencies.
    /// </summary>
    internal interface IDependencies
    {
        /// <summary>
        /// Gets the device adapter factory.
        /// </summary>
        IDeviceAdapterFactory DeviceAdapterFactory { get; }
    }
}
