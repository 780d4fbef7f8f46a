namespace Evsatro.Devices
{
    using System.Linq;
    using Evsatro.Devices.DeviceData;
    using Evsatro.Devices.ShapeControllers.CompactPlcs;

    /// <summary>
    /// Tells about the compact PLCs of a project's configuration.
    /// </summary>
    public static class CompactPlcHelper
    {
        /// <summary>
        /// Gets a value indicating whether the project's configuration holds a compact CPU.
        /// </summary>
        /// <param name="projectHandle">The project handle.</param>
        /// <returns>True when it does.</returns>
        public static bool HasCompactCpu(int projectHandle)
        {
            return Configuration.GetConfiguration(projectHandle).Devices.Any(device => DeviceBuilder.CreateDeviceFromData(device) is BaseCompactCpu);
        }
    }
}
