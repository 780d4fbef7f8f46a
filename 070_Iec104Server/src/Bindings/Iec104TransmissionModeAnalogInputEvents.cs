namespace Iec104.Server.Bindings
{
    /// <summary>
    /// Defines list of events send on interrogation
    /// </summary>
    public enum Iec104TransmissionModeAnalogInputEvents
    {
        /// <summary>
        /// All events will be send on interrogation (first in first out)
        /// </summary>
        AllEventsSOE,

        /// <summary>
        /// Only the latest events will be send on interrogation 
        /// </summary>
        MostRecentEvents,
    }
}
