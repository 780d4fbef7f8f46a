namespace Evsatro.Devices.Redundancy
{
    using System.Collections.Generic;

    /// <summary>
    /// A device whose Ethernet ports can be chosen in the Redundancy Options dialog.
    /// </summary>
    public interface IHasRedundancyOptions
    {
        /// <summary>
        /// Gets the items to be shown in the Redundancy Options dialog.
        /// </summary>
        IEnumerable<RedundancyOptionsDevice> RedundancyOptionsDevice { get; }
    }
}
