using System.Collections.Generic;

namespace PELTELOR.ElreVia.ProfinetIO.Topology
{
    /// <summary>
    /// A station found by a topology scan, with the physical device data (PDev) it reported.
    /// </summary>
    internal class TopoScanItem
    {
        internal ScanSlave slave = new ScanSlave();
        internal List<PDRealData> pdData = new List<PDRealData>();
    }

    internal class ScanSlave
    {
        internal ScanInfo scanInfo = new ScanInfo();
    }

    internal class ScanInfo
    {
        internal string StationName;
    }

    /// <summary>
    /// One record of the PDev real data: the interface data or the data of one port.
    /// </summary>
    internal class PDRealData
    {
        internal PDInterfaceDataReal pdInterface;
        internal PDPortDataReal portData;
    }

    internal class PDInterfaceDataReal
    {
        internal string OwnStationName;
    }

    /// <summary>
    /// The real data of a port (subslot 0x8iPP) with the neighbours it sees.
    /// </summary>
    internal class PDPortDataReal
    {
        internal ushort subslot;
        internal PeerData[] peers;
    }

    /// <summary>
    /// A neighbour seen on a port: its station name, its port id ("port-002") and the line delay.
    /// </summary>
    internal class PeerData
    {
        internal string PeerStationName;
        internal string PeerPortID;
        internal uint LineDelay;
    }
}
