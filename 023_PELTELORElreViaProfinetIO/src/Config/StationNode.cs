using System.Collections.Generic;
using PELTELOR.ElreVia.ProfinetIO.Data;

namespace PELTELOR.ElreVia.ProfinetIO.Config
{
    /// <summary>
    /// A station of the topology with its ports.
    /// </summary>
    internal class StationNode
    {
        internal PNDevice slaveConfig;
        internal List<PortNode> ports = new List<PortNode>();

        internal StationNode(PNDevice slaveConfig)
        {
            this.slaveConfig = slaveConfig;
        }
    }
}
