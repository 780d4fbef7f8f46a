/*
 * Collects the enums the CAN device editor uses for supervision modes, time and sync roles,
 * CANopen service and command kinds, device categories and a three-way switch. Most members take
 * implicit values counted from 0; the NMT, PDO and SDO command enums spell their values out, and
 * the service, NMT and SDO enums are byte-backed so each value fits one byte.
 */
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
    #region defines

    public enum SupervisingMechanism
    {
        NONE,
        AUTO,
        HEARTBEAT,
        NODEGUARDING
    }

    public enum TimeType
    {
        Disabled,
        Producing,
        Consuming
    }

    public enum SyncType
    {
        DISABLED,
        SYNC_PRODUCING,
        SYNC_CONSUMING
    }

    public enum CanOpenServices : byte
    {
        CANopenNMT,
        CANopenEmergency,
        CANopenSDO,
        CANopenPDO
    }

    // This enum defines the CANopen NMT command specifier
    public enum CanOpenNmtTypes : byte
    {
        STARTNODE = 0,             // Start Node (NMT)
        STOPNODE = 1,              // Stop Node (NMT)
        ENTERPREOPERATIONAL = 2,   // Enter Pre-Operational (NMT)
        RESETNODE = 3,             // Reset Node (NMT)
        RESETCOMMUNICATION = 4     // Reset Communication (NMT)
    }

    public enum CanOpenPdoCommands
    {
        PDOREAD = 0,
        PDOWRITE = 1,
        PDOREADRESPONSE = 2,
        PDOWRITERESPONSE = 3
    }

    public enum CANopenSdoCommands : byte
    {
        SDOREAD = 0,
        SDOWRITE = 1,
        SDOABORT = 2,
        SDOERROR = 3,
        SDOREADRESPONSE = 4,
        SDOWRITERESPONSE = 5,
        SDOABORTRESPONSE = 6
    }

    public enum CANopenDeviceType
    {
        NONE,
        CANBUS,
        CANOPEN_MANAGER,
        CANOPEN_REMOTEDEVICE,
        CANOPENSAFETY_REMOTEDEVICE,
        CAN_MODULE
    }

    /// <summary>
    /// In CobIdHelper.CalcCobId, on clears bit 31 of the computed COB-ID, off sets it, and tristate
    /// takes bit 31 from the value already stored in the parameter.
    /// </summary>
    enum Tristate
    {
        on,
        off,
        tristate
    }

	#endregion
}
