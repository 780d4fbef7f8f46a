/*
 * Collects the numeric codes the PROFIBUS editor works with: baud rates as plain bit-per-second
 * values and as byte codes, work-mode constants, data-type codes, bit masks for DPV1, fail-safe,
 * slave and station status bytes, structure-type codes and message keys. Each member of the
 * byte-sized Flags enums here is a single bit, so several members can be combined with bitwise OR
 * into one status byte.
 */
using System;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorProfibus
{
    [Flags]
    internal enum BpFlagType : byte
    {
        /// <summary>
        /// Only the top bit of the byte has a name. A byte cast to this type keeps any other set
        /// bits as unnamed values.
        /// </summary>
        ErrorAction = 0x80
    }

    /// <summary>Enum-Typ de baud rate in GSD-Dateien als Text.</summary>
    internal enum BaudrateType
    {
        /// <summary>Ungültiger Wert</summary>
        Invalid = 0,
        /// <summary>
        /// Each value equals the rate in bits per second, so k187_5 is 187500 and can be used as a
        /// number directly. Invalid is 0, which is also the default of the enum.
        /// </summary>
        k009_6 = 9600,
        k019_2 = 19200,
        k031_25 = 31250,
        k045_45 = 45450,
        k093_75 = 93750,
        k187_5 = 187500,
        k500_0 = 500000,
        m01_5 = 1500000,
        m03_0 = 3000000,
        m06_0 = 6000000,
        m12_0 = 12000000
    }

    /// <summary>Enum-Typ des Baudrate-Wertes in Datenstrukturen.</summary>
    internal enum BaudrateData : byte
    {
        /// <summary>
        /// These codes are not in rate order. Code 5 is unused, and 31.25 and 45.45 kbit/s come
        /// last as 10 and 11. Converting to or from BaudrateType therefore needs an explicit
        /// mapping, not arithmetic on the values.
        /// </summary>
        BAUD_9_6 = 0,
        BAUD_19_2 = 1,
        BAUD_93_75 = 2,
        BAUD_187_5 = 3,
        BAUD_500 = 4,
        BAUD_1500 = 6,
        BAUD_3000 = 7,
        BAUD_6000 = 8,
        BAUD_12000 = 9,
        BAUD_31_25 = 10,
        BAUD_45_45 = 11,
    }

    /// <summary>Arbeitsmodi</summary>
    public static class ConfigModuleTypes
    {
        /// <summary>
        /// Master, slave and device are the small numbers 1 to 3. DP_SUBMODULE is 0x10000, outside
        /// their low 16 bits, so DP_SLAVE | DP_SUBMODULE gives 0x10002 and both parts stay
        /// readable.
        /// </summary>
        public const int DP_MASTER = 1;
        public const int DP_SLAVE = 2;
        public const int DP_DEVICE = 3;
        public const int DP_SUBMODULE = 0x10000;
    }

    /// <summary>Data types</summary>
    public enum DPDataTypes : byte
    {
        /// <summary>
        /// Values 1 to 10 are single types, 101 and 102 are paired types, and 110 and 111 are the
        /// two trailer sizes. A byte cast to this enum can still land in the gaps between these
        /// ranges.
        /// </summary>
        Boolean = 1,
        Int8 = 2,
        Int16 = 3,
        Int32 = 4,
        UInt8 = 5,
        UInt16 = 6,
        UInt32 = 7,
        Float32 = 8,
        VisibleString = 9,
        OctetString = 10,
        Float32UInt8 = 101,
        UInt8UInt8 = 102,
        F_MessageTrailer4Byte = 110,
        F_MessageTrailer5Byte = 111
    }

    /// <summary>DPV1 status1</summary>
    [Flags]
    public enum DPV1Status1 : byte
    {
        Reserved0 = 0x01,
        Reserved1 = 0x02,
        WdBase1ms = 0x04,
        Reserved3 = 0x08,
        Reserved4 = 0x10,
        PublisherEnable = 0x20,
        FailSafe = 0x40,
        DpV1Enable = 0x80
    }

    /// <summary>DPV1 status2</summary>
    [Flags]
    public enum DPV1Status2 : byte
    {
        CheckCfgMode = 0x01,
        Reserved1 = 0x02,
        EnableUpdateAlarm = 0x04,
        EnableStatusAlarm = 0x08,
        EnableManufacturerAlarm = 0x10,
        EnableDiagnosticAlarm = 0x20,
        EnableProcessAlarm = 0x40,
        EnablePullPlugAlarm = 0x80
    }

    /// <summary>DPV1 status3</summary>
    [Flags]
    public enum DPV1Status3 : byte
    {
        /// <summary>
        /// Bits 0 to 2 hold the three AlarmMode bits. Reading them together as one number needs the
        /// mask 0x07.
        /// </summary>
        AlarmMode0 = 0x01,
        AlarmMode1 = 0x02,
        AlarmMode2 = 0x04,
        PrmStructure = 0x08,
        IsoMReq = 0x10,
        Reserved5 = 0x20,
        Reserved6 = 0x40,
        PrmCmd = 0x80
    }

    /// <summary>FPrm-Flag1</summary>
    [Flags]
    public enum FPrmFlag1Type : byte
    {
        /// <summary>
        /// The two SIL bits sit at 0x04 and 0x08, so mask 0x0C and shift right by 2 to read them as
        /// one value from 0 to 3. The two CRC-length bits are at 0x10 and 0x20.
        /// </summary>
        F_Check_SeqNr = 0x01,
        F_Check_iPar = 0x02,
        F_SIL_0 = 0x04,
        F_SIL_1 = 0x08,
        F_CRC_Length_2 = 0x10,
        F_CRC_Length_4 = 0x20,
        Reserved6 = 0x40,
        Reserved7 = 0x80
    }

    /// <summary>Slave flags</summary>
    [Flags]
    internal enum SlFlagType : byte
    {
        Reserved0 = 0x01,
        Extra_Alarm_SAP = 0x02,
        DPV1_Data_Types = 0x04,
        DPV1_Supported = 0x08,
        Reserved2 = 0x10,
        Fail_Safe = 0x20,
        New_Prm = 0x40,
        Active = 0x80
    }

    /// <summary>Station status</summary>
    [Flags]
    internal enum StationStatusType : byte
    {
        Reserved0 = 0x01,
        Reserved1 = 0x02,
        Reserved2 = 0x04,
        WD_On = 0x08,
        Freeze_Req = 0x10,
        Sync_Req = 0x20,
        UnLock_Req = 0x40,
        Lock_Req = 0x80
    }

    /// <summary>Structure Type</summary>
    public enum StructureType : byte
    {
        /// <summary>
        /// Codes are sparse (2 to 5, then 7 and 8). UserPrmData at 0x81 is the only code with the
        /// top bit set.
        /// </summary>
        PrmCmd = 2,
        DXBLink = 3,
        IsoMParameter = 4,
        F_Parameter = 5,
        DXBSubscriber = 7,
        TimeARParameter = 8,
        UserPrmData = 0x81
    }

    /// <summary>Message keys</summary>
    static class MessageKey
    {
        /// <summary>
        /// Each key's text equals its member name, so ErrorLoadGSD is "ErrorLoadGSD".
        /// </summary>
        internal const string Exception = "Exception";
        internal const string ErrorUpdateUserParameter = "ErrorUpdateUserParameter";
        internal const string ErrorLoadGSD = "ErrorLoadGSD";
        internal const string ErrorCreateDiagFB = "ErrorCreateDiagFB";
        internal const string ErrorValidateConfig = "ErrorValidateConfig";
        internal const string ErrorUpdateConfig = "ErrorUpdateConfig";
        internal const string ErrorInitSlave = "ErrorInitSlave";
        internal const string ErrorConnectDevice = "ErrorConnectDevice";
        internal const string ErrorFDTDisconnectRequest = "ErrorFDTDisconnectRequest";
        internal const string ConfirmBusInit = "ConfirmBusInit";
        internal const string ConfirmBusInit_ConfigChanged = "ConfirmBusInit_ConfigChanged";
        internal const string PromptIsMaster = "PromptIsMaster";
    }
}
