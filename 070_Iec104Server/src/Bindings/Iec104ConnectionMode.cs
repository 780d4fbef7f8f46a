namespace Iec104.Server.Bindings
{
    using global::Iec104.Common;

    /// <summary>
    /// Connection mode
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1008:EnumsShouldHaveZeroValue", Justification = "The None value is not permitted.")]
    public enum Iec104ConnectionMode
    {
        /// <summary>
        /// Bind an IP and Port
        /// </summary>
        IP = 1,

        /// <summary>
        /// Bind an ethernet adapter and Port
        /// </summary>
        Port,
    }
}
