/*
 * Names the AlarmType codes; the ushort base lets a raw 16-bit field be cast straight to this
 * enum.
 */
namespace PELTELOR.ElreVia.ProfinetIO.PNStructures
{
    /// <summary>
    /// The alarm types of a PROFINET alarm notification.
    /// </summary>
    internal enum PNAlarmType : ushort
    {
        RESERVED = 0x0000,
        DIAGNOSIS = 0x0001,
        PROCESS = 0x0002,
        PULL = 0x0003,
        PLUG = 0x0004,
        STATUS = 0x0005,
        UPDATE = 0x0006,
        REDUNDANCY = 0x0007,
        CONTROLLED_BY_SUPERVISOR = 0x0008,
        RELEASED = 0x0009,
        PLUG_WRONG_MODULE = 0x000A,
        RETURN_OF_SUBMODULE = 0x000B,
        DIAGNOSIS_DISAPPEARS = 0x000C,
        MULTICAST_MISMATCH = 0x000D,
        PORT_DATA_CHANGED = 0x000E,
        SYNC_DATA_CHANGED = 0x000F,
        ISOCHRONOUS_MODE_PROBLEM = 0x0010,
        NETWORK_COMPONENT_PROBLEM = 0x0011,
        TIME_DATA_CHANGED = 0x0012,
        DFP_PROBLEM_NOTIFICATION = 0x0013,
        MRDP_PROBLEM_NOTIFICATION = 0x0014,
        MULTIPLE_INTERFACE_MISMATCH_NOTIFICATION = 0x0015,
        SYSTEM_REDUNDANCY_NOTIFICATION = 0x0016,
        /// <summary>
        /// Codes 0x0017 to 0x001D have no name here. Casting them, or any code above 0x001F, still
        /// succeeds but yields an unnamed value.
        /// </summary>
        UPLOAD_RETRIEVAL = 0x001E,
        PULL_MODULE = 0x001F
    }
}
