namespace PELTELOR.ElreVia.ProfinetIO.Data
{
    /// <summary>
    /// What the device description says about a port: whether it can be a ring port of an MRP
    /// ring and whether it is one by default.
    /// </summary>
    internal class PortInfo
    {
        internal bool SupportsRingportConfig;
        internal bool IsDefaultRingport;
    }
}
