/*
 * Holds the names and ids shared by SRDO code: two numeric parameter ids, string keys for
 * configuration and info entries, and two qualified type names. Each type name is a compile-time
 * concatenation of DATATYPE_NAMESPACE, a colon and a structure name. For example, SRDO_CONFIG_TYPE
 * becomes localTypes:Struct_SRDOCommunicationParameter.
 */
using PELTELOR.ElreVia.DeviceEditorCANbus.COBID;

namespace PELTELOR.ElreVia.DeviceEditorCANbus.Safety
{
    public static class CANopenSafetyConstants
    {
        /// <summary>
        /// defines in which namespace all CAA structures are located
        /// </summary>
        public const string DATATYPE_NAMESPACE = "localTypes";

        public const long WRITE_COMPLETE_SRDO_CONFIG_PARAMID = 0x00;
        public const long SRDO_COUNT_PARAMETER = 0x01;

        public const string SRDO_CONFIG_COBID1 = "COBID1";
        public const string SRDO_CONFIG_COBID2 = "COBID2";
        public const string SRDO_CONFIG_DIRECTION = "Direction";
        public const string SRDO_CONFIG_LENGTH = "Length";

        public const string SRDO_CONFIG_SCT = "SCT";
        public const string SRDO_CONFIG_SRVT = "SRVT";
        public const string SRDO_CONFIG_CRC = "CRC";
        public const string SRDO_CONFIG_CRCSUBINDEX = "CRCSubIndex";
        public const string SRDO_CONFIG_REFRESHTIME = "RefreshTime";

        // IMPORTANT: Change this at the same time as the ST type!
        public const string SRDO_CONFIG_TYPE = DATATYPE_NAMESPACE + ":" + "Struct_SRDOCommunicationParameter";

        public const string SRDO_INFO_IGNOREMISMATCH = "IgnoreCRCMismatch";
        public const string SRDO_INFO_COBID1FORMULA = "COBID1Formula";

        public const string SRDO_INFO_TYPE = DATATYPE_NAMESPACE + ":" + "Struct_SRDOInfo";
    }
}
