using System.Collections.Generic;
using System.Linq;
using DeviceBinding;
using NetExtensions;

namespace InternalPoints.Bindings.Matches
{
    /// <summary>
    /// Provides instances of <see cref="DeviceMatch"/> that can identfify the devices handled by this device package.
    /// </summary>
    class CpuInternalPointsMatchProvider : IDeviceMatchProvider
    {
        /// <summary>
        /// Computed once per provider instance at construction; later registrations are not seen.
        /// </summary>
        public IList<IDeviceMatch> DeviceMatches { get; } =
            AP.Deps.TryCreateInternalPointsDeviceMatch().OfType<IDeviceMatch>().ToReadOnlyCollection();
    }
}
