namespace Dnp3.Server.Bindings
{
    /// <summary>
    /// This policy controls if and when the device transmits application layer confirmations.
    /// </summary>
    public enum Dnp3ConfirmationMode
    {
        /// <summary>
        /// No confirmations are transmitted from the device.
        /// </summary>
        Never = 0,

        /// <summary>
        /// Normal CoS events are not confirmed, all other event types are confirmed.
        /// </summary>
        Sometimes = 1,

        /// <summary>
        /// Send confirmation for all types of events.
        /// </summary>
        Always = 2,
    }
}
