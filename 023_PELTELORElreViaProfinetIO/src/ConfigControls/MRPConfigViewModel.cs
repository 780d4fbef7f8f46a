/*
 * Checks MRP ring domains against a TopologyBuilder graph, which Init must already have built for
 * peers to be found. Each station named in a domain must have exactly two ports linked to stations
 * of the same domain; any other count adds a Warning to the caller's list.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.ProfinetIO.Config;
using PELTELOR.ElreVia.ProfinetIO.Data;

namespace PELTELOR.ElreVia.ProfinetIO.ConfigControls
{
    /// <summary>
    /// The MRP ring domains of a master on its topology. A station of a ring must be linked to two
    /// other stations of the same ring.
    /// </summary>
    internal class MRPConfigViewModel
    {
        private readonly TopologyBuilder topology;
        private readonly List<DomainConfig> domains;

        internal MRPConfigViewModel(TopologyBuilder topology, List<DomainConfig> domains)
        {
            this.topology = topology;
            // A null domain list becomes empty, so Validate then adds nothing.
            this.domains = domains ?? new List<DomainConfig>();
        }

        internal void Validate(List<ValidationResult> validationResults)
        {
            foreach (DomainConfig domain in domains)
            {
                foreach (string stationName in domain.Stations)
                {
                    StationNode station = topology.stationNodes.Find(x => string.Equals(x.slaveConfig.StationName, stationName, StringComparison.InvariantCultureIgnoreCase));
                    if (station == null)
                    {
                        // Names with no station in the topology are skipped without a finding.
                        continue;
                    }
                    int ringNeighbours = 0;
                    foreach (PortNode port in station.ports)
                    {
                        // Ports are counted, not stations: two ports linked to the same ring
                        // station count as two.
                        if (port.PeerPortNode != null && domain.Stations.Exists(x => string.Equals(x, port.PeerPortNode.StationNode.slaveConfig.StationName, StringComparison.InvariantCultureIgnoreCase)))
                        {
                            ringNeighbours++;
                        }
                    }
                    // A ring end with one linked neighbour gets "has 1 neighbour(s)"; three also
                    // fails.
                    if (ringNeighbours != 2)
                    {
                        string message = string.Format("MRP-Config: station '{0}' has {1} neighbour(s) in ring domain '{2}', 2 are needed", stationName, ringNeighbours, domain.Name);
                        validationResults.Add(new ValidationResult(station.slaveConfig.guid, message, ValidationPos.PeerStation, Severity.Warning));
                    }
                }
            }
        }
    }
}
