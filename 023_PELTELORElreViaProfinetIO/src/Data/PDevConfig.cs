using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ProfinetIO.Config;

namespace PELTELOR.ElreVia.ProfinetIO.Data
{
    /// <summary>
    /// One interface of a PROFINET station with its ports.
    /// </summary>
    internal class PDevConfig
    {
        internal ushort interfaceNr;
        internal List<PortData> ports = new List<PortData>();

        /// <summary>
        /// The interfaces of a master (or of its redundant partner, which the master connector
        /// does not describe) with their ports.
        /// </summary>
        internal static List<PDevConfig> LoadMasterPDev(IConnector masterConnector, bool redundant)
        {
            return redundant ? new List<PDevConfig>() : Load(masterConnector);
        }

        /// <summary>
        /// The interface of a station with the ports whose peer its connector keeps; none when it
        /// keeps no port.
        /// </summary>
        internal static List<PDevConfig> Load(IConnector connector)
        {
            PDevConfig pdev = new PDevConfig();
            for (ushort portNr = 1; portNr < 16; portNr++)
            {
                string peerStation = ConfigManager.GetParam(connector, ConfigParamID.peerStationID + portNr);
                if (peerStation != null)
                {
                    PortData port = new PortData();
                    port.PortNr = portNr;
                    port.subslot = (ushort)(0x8000 + portNr);
                    port.portSubmoduleNr = portNr;
                    port.peerPort = new PeerPortConfig();
                    port.peerPort.StationName = peerStation;
                    port.peerPort.portNr = ConfigManager.GetParamUShort(connector, ConfigParamID.peerPortID + portNr, 0);
                    port.peerPort.PortDisabled = ConfigManager.GetParamBool(connector, ConfigParamID.portDisabledID + portNr);
                    pdev.ports.Add(port);
                }
            }
            return pdev.ports.Count > 0 ? new List<PDevConfig> { pdev } : new List<PDevConfig>();
        }
    }
}
