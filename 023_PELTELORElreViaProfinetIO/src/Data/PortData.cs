using System;

namespace PELTELOR.ElreVia.ProfinetIO.Data
{
    /// <summary>
    /// One port of an interface, its submodule and its configured peer.
    /// </summary>
    internal class PortData
    {
        internal ushort PortNr;
        internal ushort subslot;
        internal int portSubmoduleNr;
        internal SubmoduleConfig portSubmodule;
        internal PeerPortConfig peerPort;
        internal PortInfo portInfo;

        internal string PeerStationName
        {
            get { return peerPort != null ? peerPort.StationName : null; }
        }

        internal ushort PeerPortNr
        {
            get { return peerPort != null ? peerPort.portNr : (ushort)0; }
        }
    }
}
