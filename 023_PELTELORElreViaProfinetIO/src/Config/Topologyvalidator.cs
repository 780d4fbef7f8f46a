/*
 * Checks peer consistency for all stations. TopologyBuilder builds the station nodes, and its
 * device list is copied into the inherited PNDevices. Every station's ports are then checked once
 * without recursion. Afterwards an MRP view model built from the same builder and the domain
 * configs adds its own results. Mismatched peer references are reported with Severity.Warning.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.ProfinetIO.Config;
using PELTELOR.ElreVia.ProfinetIO.ConfigControls;
using PELTELOR.ElreVia.ProfinetIO.Data;

namespace PELTELOR.ElreVia.ProfinetIO.Config
{
    internal class TopologyValidator : TopologyValidatorBase
    {
        /// <summary>
        /// validates the pn-configuration and returns validation-results
        /// </summary>
        /// <param name="pnConfig"></param>
        /// <param name="validationResults"></param>
        internal override void Validate(PNIOConfig pnConfig, List<ValidationResult> validationResults)
        {
            TopologyBuilder topologyBuilder = new TopologyBuilder();
            topologyBuilder.Init(pnConfig);
            this.PNDevices = topologyBuilder.PNDevices;
            foreach (StationNode stationNode in topologyBuilder.stationNodes)
            {
                // Each station from the builder is checked once, so no visited list is needed.
                CheckStationPDPortData(pnConfig, validationResults, stationNode);
            }
            MRPConfigViewModel mRPConfigModel = new MRPConfigViewModel(topologyBuilder, pnConfig.domainConfigs);
            mRPConfigModel.Validate(validationResults);
        }


        private void CheckStationPDPortData(PNIOConfig pnConfig, List<ValidationResult> validationResults, StationNode stationNode)
        {
            foreach (PortNode portNode in stationNode.ports)
            {
                PeerPortConfig peerPort = portNode.portData.peerPort;
                if (peerPort != null)
                {
                    UInt16 portNr = portNode.portData.PortNr;
                    if (!string.IsNullOrEmpty(peerPort.StationName))
                    {
                        // A peer port that cannot be found produces no result here.
                        PortData peerPortData = FindPort(pnConfig, stationNode.slaveConfig.guid, peerPort.StationName, peerPort.portNr, true);
                        if (peerPortData != null)
                        {
                            // The result is raised when the peer port number differs, or when the
                            // peer names a different station. An empty peer station name is
                            // accepted, so B.port-002 naming no station but port 1 passes for
                            // A.port-001.
                            if ((peerPortData.PeerPortNr != portNr) ||
                                (!string.IsNullOrEmpty(peerPortData.PeerStationName) && (!string.Equals(peerPortData.PeerStationName, stationNode.slaveConfig.StationName, StringComparison.InvariantCultureIgnoreCase))))
                            {
                                string message = string.Format("Peer-Config of port-{0:000} inconsistent: '{1}.port-{2:000}' references different peer", portNr, peerPort.StationName, peerPort.portNr);
                                // The guid comes from the peer port's submodule, while the
                                // submodule number in the result comes from this port.
                                Guid slaveGuid = stationNode.slaveConfig.guid;
                                if (peerPortData.portSubmodule != null)
                                {
                                    slaveGuid = peerPortData.portSubmodule.guid;
                                }
                                ValidationResult result = new ValidationResult(slaveGuid, message, portNode.portData.portSubmoduleNr, ValidationPos.PeerStation, Severity.Warning);
                                validationResults.Add(result);
                            }
                        }
                    }
                }
            }
        }
    }
}
