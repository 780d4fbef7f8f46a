/*
 * Base for the topology validators. It holds the PNDevices list that subclasses fill, an empty
 * Validate, and port lookups. The configuration-based lookups treat the PNIOConfig itself as a
 * device, search it before its slave devices, and read only each device's first PDEV. The
 * device-based FindPort scans every PDEV with a given interface number. Station names are compared
 * without regard to case.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.ProfinetIO.Data;

namespace PELTELOR.ElreVia.ProfinetIO.Config
{
    internal class TopologyValidatorBase : Validator<PNIOConfig>
    {
        /// <summary>
        /// Null until a subclass's Validate assigns it.
        /// </summary>
        protected List<PNDevice> PNDevices;

        /// <summary>
        /// validates the pn-configuration and returns validation-results
        /// </summary>
        /// <param name="pnConfig"></param>
        /// <param name="validationResults"></param>
        internal override void Validate(PNIOConfig pnConfig, List<ValidationResult> validationResults)
        {
        }

        /// <summary>
        /// find any port which got a peer-port-config referencing the "stationName"
        /// </summary>
        /// <param name="pnConfig"></param>
        /// <param name="stationName"></param>
        /// <param name="portNr"></param>
        /// <param name="referencingSlave"></param>
        /// <returns></returns>
        protected static PortData FindReferencingPort(PNIOConfig pnConfig, string stationName, UInt16 portNr, out PNDevice referencingSlave)
        {
            // The first match wins, with the master searched before the slaves in list order. When
            // nothing matches, both the return value and referencingSlave are null.
            List<PNDevice> slaves = new List<PNDevice>();
            slaves.Add(pnConfig);
            slaves.AddRange(pnConfig.slaveDevices);
            foreach (PNDevice slave in slaves)
            {
                List<PDevConfig> pdevs = slave.pdevs;
                if (pdevs.Count > 0)
                {
                    // For example, with stationName "b" and portNr 2, this finds a port whose peer
                    // is "B" port 2.
                    PortData portData = pdevs[0].ports.Find(x => string.Equals(x.PeerStationName, stationName, StringComparison.InvariantCultureIgnoreCase) && x.PeerPortNr == portNr);
                    if (portData != null)
                    {
                        referencingSlave = slave;
                        return portData;
                    }
                }
            }
            referencingSlave = null;
            return null;
        }

        /// <summary>
        /// Finds port portNr on the device named stationName, skipping the device whose guid is
        /// ownStation so a station never matches itself. When noExclude is true, excluded slaves
        /// are left out.
        /// </summary>
        protected static PortData FindPort(PNIOConfig pnConfig, Guid ownStation, string stationName, UInt16 portNr, bool noExclude)
        {
            List<PNDevice> slaves = new List<PNDevice>();
            slaves.Add(pnConfig);
            if (noExclude)
            {
                slaves.AddRange(pnConfig.slaveDevices.FindAll(d => !d.exclude));
            }
            else
            {
                slaves.AddRange(pnConfig.slaveDevices);
            }
            foreach (PNDevice slave in slaves)
            {
                if ((slave.guid != ownStation) && (string.Equals(slave.StationName, stationName, StringComparison.InvariantCultureIgnoreCase)))
                {
                    List<PDevConfig> pdevs = slave.pdevs;
                    if (pdevs.Count > 0)
                    {
                        PortData portData = pdevs[0].ports.Find(x => x.PortNr == portNr);
                        if (portData != null)
                        {
                            return portData;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the first port with a matching number on any PDEV whose interfaceNr matches, or
        /// null.
        /// </summary>
        protected static PortData FindPort(PNDevice peerSlaveConfig, UInt16 interfaceNr, UInt16 portNr)
        {
            foreach (PDevConfig peerPDevConfig in peerSlaveConfig.pdevs)
            {
                if (peerPDevConfig.interfaceNr == interfaceNr)
                {
                    foreach (PortData peerPortData in peerPDevConfig.ports)
                    {
                        if (peerPortData.PortNr == portNr)
                        {
                            return peerPortData;
                        }
                    }
                }
            }
            return null;
        }
    }
}
