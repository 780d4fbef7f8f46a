/*
 * Bit masks for three station status bytes. Status1 and Status2 name all eight bits each, while
 * Status3 names only its top bit, 0x80.
 */
using System;
using PELTELOR.ElreVia.Core.Extensibility;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceEditorProfibus.Config;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorProfibus.OnlineStatus
{
    /// <summary>Status 1</summary>
    [Flags]
    internal enum Status1 : byte
    {
        Station_Non_Existent = 0x01,
        Station_Not_Ready = 0x02,
        Cfg_Fault = 0x04,
        Ext_Diag = 0x08,
        Not_Supported = 0x10,
        Invalid_Slave_Response = 0x20,
        Prm_Fault = 0x40,
        Master_Lock = 0x80
    }

    /// <summary>Status 2</summary>
    [Flags]
    internal enum Status2 : byte
    {
        /// <summary>
        /// A Status2 byte of 0x84, for example, reads as Deactivated | DP. Testing a single flag
        /// means masking the byte with that member's value.
        /// </summary>
        Prm_Req = 0x01,
        Stat_Diag = 0x02,
        DP = 0x04,
        WD_On = 0x08,
        Freeze_Mode = 0x10,
        Sync_Mode = 0x20,
        reserved = 0x40,
        Deactivated = 0x80
    }

    /// <summary>Status3, DPV1 only</summary>
    [Flags]
    internal enum Status3 : byte
    {
        /// <summary>
        /// Only this bit is named. Any other set bits in the third byte stay unnamed when cast to
        /// Status3.
        /// </summary>
        Ext_Diag_Overflow = 0x80
    }
}
