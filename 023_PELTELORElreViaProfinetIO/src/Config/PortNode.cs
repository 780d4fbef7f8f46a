using PELTELOR.ElreVia.ProfinetIO.Data;

namespace PELTELOR.ElreVia.ProfinetIO.Config
{
    /// <summary>
    /// A port of a station in the topology, linked to the port of its peer station.
    /// </summary>
    internal class PortNode
    {
        internal PNDevice slaveConfig;
        internal PDevConfig pdevData;
        internal PortData portData;
        internal StationNode StationNode;
        internal PortNode PeerPortNode;

        internal PortNode(PNDevice slaveConfig, PDevConfig pdevData, PortData portData)
        {
            this.slaveConfig = slaveConfig;
            this.pdevData = pdevData;
            this.portData = portData;
        }
    }
}
