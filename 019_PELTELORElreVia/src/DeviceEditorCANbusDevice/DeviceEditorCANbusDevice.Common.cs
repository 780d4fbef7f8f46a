/*
 * Collects fixed display names for standard object dictionary entries and a small enum that
 * classifies what an object-related parameter refers to. Names are keyed by object index in hex,
 * with a suffix for a subindex. A suffix "_x" or a "{0}" placeholder marks a family of entries
 * whose number is filled in with string.Format.
 */
using System;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.EditorPages;
using PELTELOR.ElreVia.CANopenCommon;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice
{
    /// <summary>
    /// A member name such as Obj1018_2 means index 0x1018, subindex 2; Obj100C and Obj100D use hex
    /// digits in the same way.
    /// </summary>
    public static class ODNames
    {
        public const string Obj1000 = "Device Type";
        public const string Obj1001 = "Error Register";
        public const string Obj1003 = "Predefined Error Field";
        public const string Obj1003_0 = "Number of Errors";
        /// <summary>
        /// A format string: passing 3 gives "Standard Error Field 3".
        /// </summary>
        public const string Obj1003_x = "Standard Error Field {0}";
        public const string Obj1005 = "Sync COB-ID";
        public const string Obj1006 = "Communication Cycle Period";
        public const string Obj1018 = "Identity Object";
        public const string Obj1018_1 = "Vendor Id";
        public const string Obj1018_2 = "Product Code";
        public const string Obj1018_3 = "Revision Number";
        public const string Obj100C = "Guard Time";
        public const string Obj100D = "Life Time Factor";
        public const string Obj1014 = "COB-ID EMCY";
        public const string Obj1016 = "Consumer Heartbeat Time";
        /// <summary>
        /// The same text as Obj1016, so the object and its first subentry show the same name.
        /// </summary>
        public const string Obj1016_1 = "Consumer Heartbeat Time";
        public const string Obj1017 = "Producer Heartbeat Time";

        public const string Obj1200 = "ServerSdoParameter";
        public const string Obj1200_1 = "COB-ID Client->Server";
        public const string Obj1200_2 = "COB-ID Server->Client";
        
        /// <summary>
        /// The PDO and SRDO names with "{0}" take the PDO or SRDO number, and the ObjPDOComm_n and
        /// ObjPDOMapping_x names label their subentries.
        /// </summary>
        public const string ObjRxPDOComm = "Receive PDO Communication Parameter {0}";
        public const string ObjTxPDOComm = "Transmit PDO Communication Parameter {0}";
        public const string ObjPDOComm_1 = "COB-ID";
        public const string ObjPDOComm_2 = "Transmission Type";
        public const string ObjPDOComm_3 = "Inhibit Time";
        public const string ObjPDOComm_4 = "Reserved";
        public const string ObjPDOComm_5 = "Event Timer";
        
        public const string ObjRxPDOMapping = "Receive PDO Mapping Parameter {0}";
        public const string ObjTxPDOMapping = "Transmit PDO Mapping Parameter {0}";
        public const string ObjPDOMapping_x = "Mapping Entry";
        public const string NUMBER_OF_ENTRIES = "Number of Entries";

        public const string ObjSRDOComm = "SRDO Communication Parameter {0}";
        public const string ObjSRDOInformationDirection = "Information Direction";
        public const string ObjSRDORefreshTimeSCT = "Refresh Time / SCT";
        public const string ObjSRVT = "SRVT";
        public const string ObjSRDOTransmissionType = "Transmission Type";
        public const string ObjSRDOCOBID1 = "COB-ID 1";
        public const string ObjSRDOCOBID2 = "COB-ID 2";

        public const string ObjSRDOMapping = "SRDO Mapping Parameter {0}";
        public const string ObjSRDOPlainMapping = "SRDO Mapping Object {0}";
        /// <summary>
        /// The same mapping number gives the plain name and, with this format, the inverted one,
        /// for example "SRDO Mapping Object 2 (inverted)".
        /// </summary>
        public const string ObjSRDOInverseMapping = "SRDO Mapping Object {0} (inverted)";

        public const string ObjSafetyCRC = "Safety Configuration Signature";
        public const string ObjSRDOCRCSubObj = "SRDO {0} signature";
        public const string ObjConfigurationValid = "Configuration valid";
    }

    /// <summary>
    /// Values are explicit and not in declaration order: SAFE_IO_CHANNEL is 255 while OBJECT_DATA
    /// is 2, so code converting numbers must use these values, not positions.
    /// </summary>
    public enum ObjectRelatedParamType
    {
        UNKNOWN = 0,
        UNSAFE_IO_CHANNEL = 1,
        SAFE_IO_CHANNEL = 255,
        OBJECT_DATA = 2
    }
}
