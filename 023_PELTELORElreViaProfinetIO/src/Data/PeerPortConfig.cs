namespace PELTELOR.ElreVia.ProfinetIO.Data
{
    /// <summary>
    /// The peer station and port configured for a port.
    /// </summary>
    internal class PeerPortConfig
    {
        internal string StationName;
        internal ushort portNr;
        internal uint CableDelay;
        internal bool PortDisabled;
    }
}
