/*
 * Declares plain value-type parameter groups for redundancy, heartbeat consuming and producing,
 * node guarding and general device flags. Each holds only public fields, so a default instance has
 * every field false or zero.
 */
using System.Windows.Forms;


namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
    public struct RedundancyParameter
    {
        public bool bRedundancyEnabled;
        public uint uiNodeID;
        public uint uiWaitTime;
    }

    public struct HeartbeatConsumingParameter
    {
        public uint uiNodeID;
        public uint uiConsumingTime;
    }

    public struct HeartbeatProducingParameter
    {
        public uint uiNodeID;
        public uint uiProducerTime;
    }

    public struct NodeguardingParameter
    {
        public uint uiGuardTime;
        public byte byLifeTimeFactor;
    }

    public struct GeneralParameters
    {
        public bool bCreateAllSDOs;
        public bool bOptionalDevice;
        public bool bNoInit;
        public bool bResetNode;
    }

    // NodeIdType: see NodeIdInfo.cs.
}
