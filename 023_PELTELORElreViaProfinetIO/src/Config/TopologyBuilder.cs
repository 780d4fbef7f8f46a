/*
 * Turns a PNIOConfig into a port graph in two passes. The first makes a StationNode for the master
 * and for each device not marked exclude, with one PortNode per port of each of its PDev configs;
 * the second sets each port's PeerPortNode from its peer settings.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.ProfinetIO.Data;

namespace PELTELOR.ElreVia.ProfinetIO.Config
{
    /// <summary>
    /// Builds the station and port nodes of a configuration (the master and the included devices)
    /// and links every port to the port its peer settings name.
    /// </summary>
    internal class TopologyBuilder
    {
        internal List<PNDevice> PNDevices = new List<PNDevice>();
        internal List<StationNode> stationNodes = new List<StationNode>();

        /// <summary>
        /// Clears both lists first, so calling it again rebuilds instead of adding duplicates.
        /// </summary>
        internal void Init(PNIOConfig pnConfig)
        {
            PNDevices.Clear();
            stationNodes.Clear();
            // The config itself is the master, so stationNodes[0] is always the master's station.
            PNDevices.Add(pnConfig);
            PNDevices.AddRange(pnConfig.slaveDevices.FindAll(d => !d.exclude));
            foreach (PNDevice device in PNDevices)
            {
                StationNode stationNode = new StationNode(device);
                foreach (PDevConfig pdev in device.pdevs)
                {
                    foreach (PortData portData in pdev.ports)
                    {
                        PortNode portNode = new PortNode(device, pdev, portData);
                        portNode.StationNode = stationNode;
                        stationNode.ports.Add(portNode);
                    }
                }
                stationNodes.Add(stationNode);
            }
            foreach (StationNode stationNode in stationNodes)
            {
                foreach (PortNode portNode in stationNode.ports)
                {
                    PeerPortConfig peerPort = portNode.portData.peerPort;
                    if (peerPort != null && !string.IsNullOrEmpty(peerPort.StationName))
                    {
                        // Names match ignoring case and Find takes the first of any duplicates; an
                        // unknown name leaves PeerPortNode null.
                        StationNode peerStation = stationNodes.Find(x => string.Equals(x.slaveConfig.StationName, peerPort.StationName, StringComparison.InvariantCultureIgnoreCase));
                        if (peerStation != null)
                        {
                            // No port with that number also gives null; each port sets only its
                            // own link, so links need not be symmetric.
                            portNode.PeerPortNode = peerStation.ports.Find(x => x.portData.PortNr == peerPort.portNr);
                        }
                    }
                }
            }
        }
    }
}
