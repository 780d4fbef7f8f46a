namespace Evsatro.Devices.DeviceData.DevicesBase
{
    /// <summary>
    /// A module that joins its rack to the other racks by the bus-expansion cable.
    /// </summary>
    public interface IBusExpansion
    {
        /// <summary>
        /// Gets the cable type connected.
        /// </summary>
        string CableType { get; }

        /// <summary>
        /// Gets the module rack number in the configuration.
        /// </summary>
        /// <returns>The rack number.</returns>
        int GetRackNumber();
    }
}
