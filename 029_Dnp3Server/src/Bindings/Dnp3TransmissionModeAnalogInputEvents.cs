namespace Dnp3.Server.Bindings
{
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// Transmission Mode for AnalogInput events.
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1717:OnlyFlagsEnumsShouldHavePluralNames", Justification = "This is a false positive for this warning due to the Events word.")]
    public enum Dnp3TransmissionModeAnalogInputEvents
    {
        /// <summary>
        /// Send all buffered analog input events.
        /// </summary>
        AllEventsSOE = 0,

        /// <summary>
        /// Suppress stale analog input events and only report the most recent for each point.
        /// </summary>
        MostRecentEvents = 1,
    }
}
