/*
 * Holds, as string constants, the IEC 61850 type names that ConstraintType groups under target
 * variable types. ConstraintType matches them without regard to case. NotSupported is the only
 * member not fixed at compile time. It is used as a ConstraintType key, not as a source name.
 */
namespace MMS.Client.Types
{
    public static class Iec61850Types
    {
        // BOOLEAN
        public const string Bool = "BOOLEAN";

        // BIT
        public const string Check = "Check";

        // SINT
        public const string Tcmd = "Tcmd";

        // LibDataTypes.DBP
        public const string Dbpos = "Dbpos";

        // BYTE
        public const string OptFlds = "OptFlds";
        public const string TrgOps = "TrgOps";

        // WORD
        public const string PhyComAddrAPPID = "PhyComAddrAPPID";

        // SINT
        public const string Enum = "Enum";
        public const string OriginatorCategoryKind = "OriginatorCategoryKind";
        public const string SIUnitKind = "SIUnitKind";
        public const string MultiplierKind = "MultiplierKind";

        /// <summary>
        /// These names carry no group comment because they map to different targets in
        /// ConstraintType: INT8 to SINT, INT16 to INT, INT32 to DINT and INT64 to LINT. INT24 and
        /// INT128 fall under the NotSupported key.
        /// </summary>
        public const string IecInt8 = "INT8";
        public const string IecInt16 = "INT16";
        public const string IecInt24 = "INT24";
        public const string IecInt128 = "INT128";
        public const string IecInt32 = "INT32";
        public const string IecInt64 = "INT64";

        // USINT
        public const string INT8U = "INT8U";
        public const string PhyComAddrPRIORITY = "PhyComAddrPRIORITY";

        // UINT
        public const string INT16U = "INT16U";
        public const string PhyComAddrVID = "PhyComAddrVID";

        // UDINT
        public const string INT24U = "INT24U";
        public const string INT32U = "INT32U";
        public const string ControlOutputKind = "ControlOutputKind";

        /// <summary>
        /// In ConstraintType, FLOAT32 maps to REAL and FLOAT64 maps to LREAL.
        /// </summary>
        public const string IecFLOAT32 = "FLOAT32";
        public const string IecFLOAT64 = "FLOAT64";

        // string types
        public const string Currency = "Currency";
        public const string EntryID = "EntryID";
        public const string ObjRef = "ObjRef";
        public const string Octet64 = "Octet64";
        public const string PhyComAddrAddr = "PhyComAddrAddr";
        public const string VisString129 = "VisString129";
        public const string VisString255 = "VisString255";
        public const string VisString32 = "VisString32";
        public const string VisString64 = "VisString64";
        public const string VisString65 = "VisString65";
        /// <summary>
        /// Not every name in this string group maps to a string target. Unicode255 maps to WSTRING,
        /// EntryTime to TIME and Timestamp to DATE_AND_TIME.
        /// </summary>
        public const string Unicode255 = "Unicode255";
        public const string EntryTime = "EntryTime";
        public const string Timestamp = "Timestamp";

        // LibDataTypes.QUALITY
        public const string Quality = "Quality";

        /// <summary>
        /// This member is static readonly because its value is read from Strings.NotSupportedText
        /// when the class is initialized, which a const cannot do.
        /// </summary>
        public static readonly string NotSupported = Strings.NotSupportedText;
    }
}
