using System.Collections.Generic;

namespace PELTELOR.ElreVia.ProfinetIO.Data
{
    /// <summary>
    /// An MRP ring domain of a master: its name and the stations in the ring.
    /// </summary>
    internal class DomainConfig
    {
        internal string Name;
        internal List<string> Stations = new List<string>();
    }
}
