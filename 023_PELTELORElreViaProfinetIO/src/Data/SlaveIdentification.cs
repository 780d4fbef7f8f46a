namespace PELTELOR.ElreVia.ProfinetIO.Data
{
    /// <summary>
    /// The station name and IP address that a new PROFINET device gets.
    /// </summary>
    internal class SlaveIdentification
    {
        internal string StationName;
        internal string IPAddress;
    }
}
