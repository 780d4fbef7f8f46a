namespace PELTELOR.ElreVia.ProfinetIO.Data
{
    /// <summary>
    /// The station name and IP settings of a PROFINET device.
    /// </summary>
    internal class PNIODeviceID
    {
        internal string StationName;
        internal byte[] IPAddress = new byte[4];
        internal byte[] SubnetMask = new byte[4];
        internal byte[] DefaultGateway = new byte[4];
    }
}
