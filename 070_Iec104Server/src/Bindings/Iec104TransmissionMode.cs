namespace Iec104.Server.Bindings
{
    /// <summary>
    /// Defines different transmision mode 
    /// </summary>
    public enum Iec104TransmissionMode
    {
        /// <summary>
        /// Send data only by General Command
        /// </summary>
        TransmitByCommand,

        /// <summary>
        /// Send data by General Command and Spontaneously when there is a change in the mapping variable
        /// </summary>
        TransmitSpontaneously,
    }
}
