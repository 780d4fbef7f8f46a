/*
 * Holds sync settings and exposes the sync COB-ID as a CAN id provider of type Sync.
 */
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
    public class SyncParameters : COBID.ICanIdProvider
    {
        #region variablen
        public SyncType eSyncType;
        public uint uiSyncCOBID;
        public uint uiSyncCycleTime;
        public uint uiWindowLength;

        public IMetaObject MetaObject { get; internal set; }

        public uint CanId
        {
            // CanId covers the low 29 bits and the setter keeps the top three bits: for example,
            // 0x80000080 set to 0x81 gives 0x80000081.
            get => uiSyncCOBID & 0x1FFFFFFF;
            set => uiSyncCOBID = (uiSyncCOBID & 0xE0000000) | (value & 0x1FFFFFFF);
        }

        public COBID.CanIdProviderType Type => COBID.CanIdProviderType.Sync;
        #endregion
    }
}
