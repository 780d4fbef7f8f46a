/*
 * Checks the topology of IRT devices once at least one non-excluded slave is IRT. It builds a
 * graph of StationNode and PortNode objects by following each port's peer station name, starting
 * from the master or from the device whose port points at the master's port 1. It then reports
 * every device the walk did not reach, and walks each graph checking reduction ratio, cable delays
 * and that peer references point back. The inherited PNDevices list must be filled before
 * CreateStationNode runs, because CreateStationNode looks up peers only in that list. All findings
 * are appended to the caller's validationResults.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.ProfinetIO.Config;
using PELTELOR.ElreVia.ProfinetIO.Data;

namespace PELTELOR.ElreVia.ProfinetIO.Config
{
    internal class IRTConfigValidator : TopologyValidatorBase
    {
        /// <summary>
        /// validates the pn-configuration and returns validation-results
        /// </summary>
        /// <param name="pnConfig"></param>
        /// <param name="validationResults"></param>
        internal override void Validate(PNIOConfig pnConfig, List<ValidationResult> validationResults)
        {
            // Always set together with the list below, so it is true exactly when that list is
            // non-empty.
            bool hasNodeWithIrtPortConfig = false; // whether any node has IRT-port-config
            List<PNDevice> nodesWithIrtPortConfig = new List<PNDevice>();
            foreach (SlaveConfig slave in pnConfig.slaveDevices)
            {
                // Excluded slaves are skipped even if they are IRT, so they neither trigger this
                // validation nor get a node.
                if (slave.IsIRT && !slave.exclude)
                {
                    hasNodeWithIrtPortConfig = true;
                    nodesWithIrtPortConfig.Add(slave);
                }
            }
            // topology-valiation makes sense if there is any IRT-port config (there must be IRT-configured ports, incase of IRT-devices)
            if (hasNodeWithIrtPortConfig)
            {
                // Rebuilt on every call, with the master first. CreateStationNode finds peers only
                // here, so non-IRT and excluded slaves never become nodes through the peer walk.
                this.PNDevices = new List<PNDevice>();
                this.PNDevices.Add(pnConfig);
                this.PNDevices.AddRange(nodesWithIrtPortConfig);

                // Shared by every CreateStationNode call below. It marks devices already placed in
                // a graph, which stops revisits and later tells which devices were never reached.
                List<PNDevice> addedSlaves = new List<PNDevice>(); // contains all slaves which were linked by slave-port peer-partner ("StationNode")
                List<StationNode> stationNodes = new List<StationNode>();
                // A master with its own PDEV config becomes the root of the graph.
                if (pnConfig.pdevs.Count > 0)
                {
                    StationNode stationNode = CreateStationNode(pnConfig, addedSlaves);
                    stationNodes.Add(stationNode);
                }
                else
                {
                    // Otherwise the root is the first device in PNDevices order whose port points
                    // at the master's port 1.
                    PNDevice masterPeerNode = null;
                    foreach (PNDevice pnDevice in this.PNDevices)
                    {
                        List<PDevConfig> pdevs = pnDevice.pdevs;
                        if (pdevs.Count > 0)
                        {
                            // Only the first PDEV's ports are searched, and the station name is
                            // matched without regard to case.
                            PortData masterPeerPortData = pdevs[0].ports.Find(x => string.Equals(x.PeerStationName, pnConfig.masterConfig.StationName, StringComparison.InvariantCultureIgnoreCase) && x.PeerPortNr == 1);
                            if (masterPeerPortData != null)
                            {
                                masterPeerNode = pnDevice;
                                break;
                            }
                        }
                    }
                    if (masterPeerNode != null)
                    {
                        StationNode stationNode = CreateStationNode(masterPeerNode, addedSlaves);
                        stationNodes.Add(stationNode);
                    }
                    else
                    {
                        // Without a root, the error is tied to the configuration's guid, and every
                        // device is then reported as unlinked by the loop below.
                        string message = "IRT-Topology: No IRT-device linked to master !";
                        ValidationResult result = new ValidationResult(pnConfig.guid, message, ValidationPos.None);
                        validationResults.Add(result);
                    }
                }
                // now check all slaves which are NOT linked to IRT-domain ("StationNode") => they are not allowed
                foreach (PNDevice slaveConfig in this.PNDevices)
                {
                    // Each unreached device still gets its own graph so its ports are checked.
                    // That graph adds the device and its reachable peers to addedSlaves, so an
                    // unlinked chain such as B-C yields one error, for B only.
                    if (!addedSlaves.Contains(slaveConfig))
                    {
                        StationNode stationNode = CreateStationNode(slaveConfig, addedSlaves);
                        stationNodes.Add(stationNode);
                        string message = "IRT-Topology: device not linked to IRT domain";
                        ValidationResult result = new ValidationResult(stationNode.slaveConfig.guid, message, ValidationPos.None);
                        validationResults.Add(result);
                    }
                }
                foreach (StationNode stationNode in stationNodes)
                {
                    // Each root starts with an empty visited list.
                    CheckStationPDPortData(pnConfig, validationResults, stationNode, new List<StationNode>());
                }
            }
        }


        /// <summary>
        /// Depth-first walk: checks this station's own settings and each port's peer settings, then
        /// follows PortNode.PeerPortNode into stations not yet in checkedNodes.
        /// </summary>
        private static void CheckStationPDPortData(PNIOConfig pnConfig, List<ValidationResult> validationResults, StationNode stationNode, List<StationNode> checkedNodes)
        {
            // Only SlaveConfig nodes are tested below, so the master node always counts as IRT.
            bool baseNodeIsIRT = true; // master or slave supports the IRT-class !
            if (stationNode.slaveConfig is SlaveConfig)
            {
                SlaveConfig slave = stationNode.slaveConfig as SlaveConfig;
                baseNodeIsIRT = slave.IsIRT;
                // For example, a ratio of 32 on an IRT slave is reported, while 16 passes.
                if ((baseNodeIsIRT) && (slave.slaveParams.ReductionRatio > 16))
                {
                    ValidationResult r = new ValidationResult(stationNode.slaveConfig.guid, "IRT-Config: Reduction Ratio > 16 not allowed", ValidationPos.ReductionRatio);
                    validationResults.Add(r);
                }
            }
            foreach (PortNode portNode in stationNode.ports)
            {
                // Ports without peer config get no checks, but the walk below still follows their
                // PeerPortNode.
                PeerPortConfig peerPort = portNode.portData.peerPort;
                if (peerPort != null)
                {
                    UInt16 portNr = portNode.portData.PortNr;
                    if (!string.IsNullOrEmpty(peerPort.StationName))
                    {
                        // The lookup covers the master and all slaves, including excluded ones, so
                        // peerNodeIsIRT is false only for unknown or non-IRT peers.
                        List<PNDevice> slaves = new List<PNDevice>();
                        slaves.Add(pnConfig);
                        slaves.AddRange(pnConfig.slaveDevices);
                        PNDevice peerSlaveConfig = slaves.Find(x => string.Equals(x.StationName, peerPort.StationName, StringComparison.InvariantCultureIgnoreCase));
                        bool peerNodeIsIRT = (peerSlaveConfig != null && peerSlaveConfig.IsIRT == true); // master or slave supports the IRT-class !

                        // Results go to the port submodule's guid when there is one, else to the
                        // device's guid.
                        Guid slaveGuid = stationNode.slaveConfig.guid;
                        if (portNode.portData.portSubmodule != null)
                        {
                            slaveGuid = portNode.portData.portSubmodule.guid;
                        }

                        bool alreadyHandled = false;
                        // A zero delay is an error only when both ends are IRT. alreadyHandled
                        // then suppresses the "different Cable Delay" message for the same port.
                        if ((peerPort.CableDelay == 0) && baseNodeIsIRT && peerNodeIsIRT)
                        {
                            string message = string.Format("IRT-Config: no Cable Delay defined for port-{0:000}", portNr);
                            ValidationResult result = new ValidationResult(slaveGuid, message, portNode.portData.portSubmoduleNr, ValidationPos.CableDelay);
                            validationResults.Add(result);
                            alreadyHandled = true;
                        }
                        // This skips excluded slaves and the station itself, and looks only at the
                        // peer's first PDEV.
                        PortData peerPortData = FindPort(pnConfig, stationNode.slaveConfig.guid, peerPort.StationName, peerPort.portNr, true);
                        // A peer port that cannot be found is accepted only when the peer station
                        // is the master.
                        if (peerPortData == null && !string.Equals(peerPort.StationName, pnConfig.masterConfig.StationName, StringComparison.InvariantCultureIgnoreCase))
                        {
                            string message = string.Format("IRT-Config: Peer-Config of port-{0:000} inconsistent: peer '{1}.port-{2:000}' does not exist", portNr, peerPort.StationName, peerPort.portNr);
                            ValidationResult result = new ValidationResult(slaveGuid, message, portNode.portData.portSubmoduleNr, ValidationPos.PeerStation);
                            validationResults.Add(result);
                        }
                        else if (peerPortData != null)
                        {
                            // The peer must point back exactly. For example, if A.port-001 names
                            // B.port-002, then B.port-002 must name station A and port 1, or an
                            // error is added.
                            if ((peerPortData.PeerPortNr != portNr) || (!string.Equals(peerPortData.PeerStationName, stationNode.slaveConfig.StationName, StringComparison.InvariantCultureIgnoreCase)))
                            {
                                string message = String.Empty;
                                // An empty name on the peer side picks "references no peer". A
                                // wrong name or a wrong port number picks "references different
                                // peer".
                                if (string.IsNullOrEmpty(peerPortData.PeerStationName))
                                {
                                    message = string.Format("IRT-Config: Peer-Config of port-{0:000} inconsistent: '{1}.port-{2:000}' references no peer", portNr, peerPort.StationName, peerPort.portNr);
                                }
                                else
                                {
                                    message = string.Format("IRT-Config: Peer-Config of port-{0:000} inconsistent: '{1}.port-{2:000}' references different peer", portNr, peerPort.StationName, peerPort.portNr);
                                }
                                ValidationResult result = new ValidationResult(slaveGuid, message, portNode.portData.portSubmoduleNr, ValidationPos.PeerStation);
                                validationResults.Add(result);
                            }
                            else if (!alreadyHandled && ((peerPortData.peerPort != null) && (peerPortData.peerPort.CableDelay != peerPort.CableDelay)))
                            {
                                // Reached only when both ends point at each other. Their delays
                                // must then match, so 100 against 120 is reported.
                                string message = string.Format("IRT-Config: different Cable Delay defined for port-{0:000}", portNr);
                                ValidationResult result = new ValidationResult(slaveGuid, message, portNode.portData.portSubmoduleNr, ValidationPos.CableDelay);
                                validationResults.Add(result);
                            }
                        }
                    }
                    else
                    {
                        // no peerstationname used, but station got a reference => check consistency !
                        PNDevice referencingNode = null;
                        // This port names no peer station, so the code searches for any device
                        // whose first PDEV names this station and port. A match between two IRT
                        // ends means only one side declares the link.
                        PortData masterOrSlavePortDataRef = FindReferencingPort(pnConfig, stationNode.slaveConfig.StationName, portNr, out referencingNode);
                        if (masterOrSlavePortDataRef != null && referencingNode != null)
                        {
                            if (baseNodeIsIRT && referencingNode.IsIRT)
                            {
                                string message = string.Format("IRT-Config: Peer-Config of port-{0:000} inconsistent: peer of '{1}.port-{2:000}'", portNr, referencingNode.StationName, masterOrSlavePortDataRef.PortNr);
                                Guid slaveGuid = stationNode.slaveConfig.guid;
                                if (portNode.portData.portSubmodule != null)
                                {
                                    slaveGuid = portNode.portData.portSubmodule.guid;
                                }
                                ValidationResult result = new ValidationResult(slaveGuid, message, portNode.portData.portSubmoduleNr, ValidationPos.PeerStation);
                                validationResults.Add(result);
                            }
                        }
                    }
                }
                // The station is marked before descending, so a cycle such as A-B-A stops when it
                // returns to A.
                checkedNodes.Add(stationNode);
                // PeerPortNode is set only by CreateStationNode when it created the peer, so the
                // walk follows the tree built there.
                if ((portNode.PeerPortNode != null) && (!checkedNodes.Contains(portNode.PeerPortNode.StationNode)))
                {
                    CheckStationPDPortData(pnConfig, validationResults, portNode.PeerPortNode.StationNode, checkedNodes);
                }
            }
        }

        /// <summary>
        /// Builds a node for the device with one PortNode per port across all its PDEVs. It
        /// recurses into each named peer that is in PNDevices and not yet in addedSlaves.
        /// </summary>
        protected StationNode CreateStationNode(PNDevice slaveConfig, List<PNDevice> addedSlaves)
        {
            StationNode stationNode = new StationNode(slaveConfig);
            // The device is registered before its ports are scanned, so a peer naming it back does
            // not recurse into it again.
            addedSlaves.Add(slaveConfig);
            foreach (PDevConfig pdevData in slaveConfig.pdevs)
            {
                foreach (PortData portData in pdevData.ports)
                {
                    PortNode portNode = new PortNode(slaveConfig, pdevData, portData);
                    portNode.StationNode = stationNode;
                    stationNode.ports.Add(portNode);
                    PeerPortConfig peerPort = portData.peerPort;
                    if (peerPort != null)
                    {
                        // PNDevices must already be set by Validate, or this lookup fails.
                        PNDevice peerSlaveConfig = PNDevices.Find(x => string.Equals(x.StationName, peerPort.StationName, StringComparison.InvariantCultureIgnoreCase));
                        if (peerSlaveConfig != null && !addedSlaves.Contains(peerSlaveConfig))
                        {
                            // The peer's own node registers it and its neighbours in addedSlaves;
                            // the port walk reaches it through PortNode.PeerPortNode.
                            StationNode peerStationNode = CreateStationNode(peerSlaveConfig, addedSlaves);
                            // The peer's port is searched on interface 0 only. If it is not found
                            // there, PeerPortNode stays null and the check walk does not reach the
                            // peer through this port.
                            PortData peerPortData = FindPort(peerSlaveConfig, 0, peerPort.portNr);
                            if (peerPortData != null)
                            {
                                addedSlaves.Add(peerSlaveConfig);
                                // Links to the peer's PortNode that wraps the same PortData
                                // instance.
                                portNode.PeerPortNode = peerStationNode.ports.Find(x => x.portData == peerPortData);
                            }
                        }
                    }
                }
            }
            return stationNode;
        }
    }
}
