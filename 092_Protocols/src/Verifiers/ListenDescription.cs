namespace Protocols.Verifiers
{
    /// <summary>
    /// One port a device listens on, used when checking which ports devices listen on.
    /// </summary>
    public class ListenDescription
    {
        /// <summary>
        /// Protocol name. Example: "TCP". "UDP".
        /// </summary>
        public string Protocol { get; set; }
        public int Port { get; set; }
        public long PositionId { get; set; }
        /// <summary>
        /// Marks a listen port that is not bound to a network interface.
        /// </summary>
        public bool NoBindToNet { get; set; }
    }
}
