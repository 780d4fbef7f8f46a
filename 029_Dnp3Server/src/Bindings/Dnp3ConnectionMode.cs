namespace Dnp3.Server.Bindings
{
    /// <summary>
    /// Type of the connection to be used.
    /// </summary>
    public enum Dnp3ConnectionMode
    {
        /// <summary>
        /// IP connection type.
        /// </summary>
        IP = 1,

        /// <summary>
        /// Port connection type.
        /// </summary>
        Port = 2,
    }
}
