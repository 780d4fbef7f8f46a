namespace ChannelAddressAllocator
{
    using PELTELOR.ElreVia.Core.Objects;
    using System.Collections.Generic;

    /// <summary>
    /// Interface that defines helper methods for retrieving affected devices.
    /// </summary>
    public interface IAffectedDeviceHelper
    {
        /// <summary>
        /// Gets the affected devices based on the changes that have happened.
        /// </summary>
        /// <param name="changes">All project-level changes that have happened.</param>
        /// <returns>A list of affected devices.</returns>
        List<AffectedDevice> GetAffectedDevices(IPSChange[] changes);
    }
}
