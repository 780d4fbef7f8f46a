using System.Collections.Generic;

namespace PELTELOR.ElreVia.ProfinetIO.Data
{
    /// <summary>
    /// One interface of a PROFINET station with its ports.
    /// </summary>
    internal class PDevConfig
    {
        internal ushort interfaceNr;
        internal List<PortData> ports = new List<PortData>();
    }
}
