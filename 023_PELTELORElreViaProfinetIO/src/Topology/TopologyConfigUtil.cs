using System;
using PELTELOR.ElreVia.ProfinetIO.Data;

namespace PELTELOR.ElreVia.ProfinetIO.Topology
{
    /// <summary>
    /// Changes the peer settings of ports in a PROFINET configuration.
    /// </summary>
    internal class TopologyConfigUtil
    {
        /// <summary>
        /// Reads a scanned neighbour as peer settings; the port number comes from a port id such as
        /// "port-002" or "port-002-00000". Returns null when the id holds no port number.
        /// </summary>
        internal PeerPortConfig ConvertPeerData(PeerData peer)
        {
            if (peer == null || string.IsNullOrEmpty(peer.PeerPortID))
            {
                return null;
            }
            string[] parts = peer.PeerPortID.Split('-');
            ushort portNr;
            if (parts.Length < 2 || !parts[0].Equals("port", StringComparison.OrdinalIgnoreCase) || !ushort.TryParse(parts[1], out portNr))
            {
                return null;
            }
            PeerPortConfig config = new PeerPortConfig();
            config.StationName = peer.PeerStationName;
            config.portNr = portNr;
            config.CableDelay = peer.LineDelay;
            return config;
        }

        internal void UpdatePeerPortConfig(PNIOConfig pnConfig, PNDevice device, PortData portData, string peerStationName, ushort peerPortNr, uint? cableDelay)
        {
            if (portData.peerPort == null)
            {
                portData.peerPort = new PeerPortConfig();
            }
            portData.peerPort.StationName = peerStationName;
            portData.peerPort.portNr = peerPortNr;
            if (cableDelay.HasValue)
            {
                portData.peerPort.CableDelay = cableDelay.Value;
            }
            device.modified = true;
            pnConfig.refreshCount++;
        }

        internal void DeletePeerPortConfig(PNIOConfig pnConfig, PNDevice device, PortData portData)
        {
            if (portData.peerPort != null)
            {
                portData.peerPort.StationName = string.Empty;
                portData.peerPort.portNr = 0;
                portData.peerPort.CableDelay = 0;
            }
            device.modified = true;
            pnConfig.refreshCount++;
        }
    }
}
