using PELTELOR.ElreVia.DeviceIdentification;
using PELTELOR.ElreVia.Core.Objects;
using System;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ProjectInformation.Objects;
using PELTELOR.ElreVia.Controls;
using System.Windows.Forms;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Help;

namespace PELTELOR.ElreVia.DeviceEditorJ1939
{
    /// <summary>
    /// Central table of module types, parameter ids and parameter-set names shared by the J1939
    /// manager and device editors.
    /// </summary>
    public static class J1939Constants
    {
        internal const uint CANBUS_LOGGER_ID = 4127u;

        /// <summary>
        /// Module types are compared against IConnector.ModuleType and DeviceIdentification.Type to
        /// tell CAN host, J1939 manager and J1939 device connectors apart.
        /// </summary>
        public static readonly int CAN_TYPE = 15;   
        public static readonly int MANAGER_TYPE = 24;   
        public static readonly int DEVICE_TYPE = 25;     

        /// <summary>
        /// Host parameter on the manager connector that holds the selected database file name,
        /// relative to the database folder.
        /// </summary>
        public static readonly long MANAGER_DATABASE_NAME = 0;

        /// <summary>
        /// Host parameter ids on the device connector; ECU_LOCALDEVICE decides whether the receive
        /// signal page is shown.
        /// </summary>
        public static readonly long ECU_PREFERRED_ADDRESS = 0;
        public static readonly long ECU_NAME = 1;
        public static readonly long ECU_LOCALDEVICE = 2;
        public static readonly long ECU_SUPERVISION_ENABLED = 4;
        public static readonly long ECU_SUPERVISION_LIFETIME = 5;

        public static readonly long J1939_SHOW_LOGGER = 9;

        /// <summary>Namespace for extensions stored in the project</summary>
        public static readonly string TYPE_NAMESPACE = "localTypes";

        /// <summary>Prefix for bitfield structures</summary>
        public static readonly string BITFIELD_TYPE_PREFIX = "TBitField";

        /// <summary>Prefix for byte array structures</summary>
        public static readonly string BYTEARRAY_TYPE_PREFIX = "TByteArray";

        /// <summary>
        /// The stored value packs four bytes read as major, minor, build and revision, highest byte
        /// first.
        /// </summary>
        public static readonly long CONFIG_VERSION = 0x70001000;

        /// <summary>ID of the Parameter containing the amount of Tx Process Data </summary>
        public static readonly long NUMBER_OF_TXPGs_ID = 0x1000000;

        // Transmit Process Group
        /// <summary>first valid Id of Process Group in device parameter</summary>
        public static readonly long FIRST_TXPG_OFFLINE_ID = 0x1001000;
        /// <summary>last valid Id of Process Group in device parameter</summary>
        public static readonly long LAST_TXPG_OFFLINE_ID = 0x1FFF000;

        /// <summary>ID of the Parameter containing the amount of Rx Process Data </summary>
        public static readonly long NUMBER_OF_RXPGs_ID = 0x2000000;

        /// <summary>first valid Id of Process Group in device parameter</summary>
        public static readonly long FIRST_RXPG_OFFLINE_ID = 0x2001000;
        /// <summary>last valid Id of Process Group in device parameter</summary>
        public static readonly long LAST_RXPG_OFFLINE_ID = 0x2FFF000;

        //-------------------------------------------------------------
        // Parameter for Process Group
        //-------------------------------------------------------------
        public static readonly long PG_OFFSET = 0x1000;

        // Functionality: OfflineParameter
        public static readonly long SIGNAL_OFFSET = 4;
        /// <summary>
        /// Parameter-set type names and member names are matched as strings, so renaming any of
        /// them breaks reading existing projects.
        /// </summary>
        public static readonly string PG_OFFLINE_PARAMS_TYPE = "PG_Offline_Params";
        public static readonly string PG_OFFLINE_NAME = "PGNName";
        public static readonly string PG_OFFLINE_DESC = "PGNDescription";

        // Functionality: OnlineParameter
        public static readonly string PG_ONLINE_PARAMS_TYPE = "PG_Online_Params";
        /// <summary>
        /// The online and P2P sets share the member names "PGN" and "Length", so each name only has
        /// meaning together with its set type.
        /// </summary>
        public static readonly string PG_ONLINE_PGN = "PGN";
        public static readonly string PG_ONLINE_LENGTH = "Length";

        // Functionality: P2P Connection
        public static readonly string PG_P2PONLINE_PARAMS_TYPE = "PG_P2POnline_Params";
        public static readonly string PG_P2PONLINE_PGN = "PGN";
        public static readonly string PG_P2PONLINE_LENGTH = "Length";
        public static readonly string PG_P2PONLINE_SOURCEADDRESS = "SourceAddress";

        // Functionality: Transmission Parameter
        public static readonly string PG_TRANSMISSION_TYPE = "PG_Transmission_Params";
        public static readonly string PG_TRANSMISSION_PRIORITY = "Priority";
        public static readonly string PG_TRANSMISSION_TRANS_MODE = "TransmissionMode";
        public static readonly string PG_TRANSMISSION_CYCLETIMEFACTOR = "CycleTimeFactor";
        public static readonly string PG_TRANSMISSION_DEST_ADDRESS = "DestinationAddress";

        //-------------------------------------------------------------
        // Parameter for Signals
        //-------------------------------------------------------------

        // Functionality: OfflineParameters
        public static readonly string SIGNAL_OFFLINE_PARAMS_TYPE = "Signal_Offline_Params";
        /// <summary>
        /// "Name" and "Description" are signal member names, distinct from the PGNName and
        /// PGNDescription used for process groups.
        /// </summary>
        public static readonly string SIGNAL_OFFLINE_SPN = "SPN";
        public static readonly string SIGNAL_OFFLINE_SPNNAME = "Name";
        public static readonly string SIGNAL_OFFLINE_DESC = "Description";
        public static readonly string SIGNAL_OFFLINE_UNIT = "Unit";
        public static readonly string SIGNAL_OFFLINE_MIN = "Min";
        public static readonly string SIGNAL_OFFLINE_MAX = "Max";

        // PG^SIGNAL
        public static readonly long PGSIGNAL_OFFSET = 16;

        /// <summary>Bits in one byte of a PG's data</summary>
        public const int ONE_BYTE = 8;

        // Functionality: OnlineParameters
        public static readonly string SIGNAL_ONLINE_PARAMS_TYPE = "Signal_Online_Params";
        public static readonly string SIGNAL_ONLINE_BITSIZE = "BitSize";
        public static readonly string SIGNAL_ONLINE_BITPOS = "BitPos";

        //-------------------------------------------------------------
        // Signal Conversion
        //-------------------------------------------------------------

        public static readonly string SIGNAL_CONVERT32_PARAMS_TYPE = "Signal_Convert_Params_32";
        public static readonly string SIGNAL_CONVERT64_PARAMS_TYPE = "Signal_Convert_Params_64";
        public static readonly string SIGNAL_CONVERT_FLAGS = "Flags";
        public static readonly string SIGNAL_CONVERT_RAWDATATYPE = "RAWType";
        public static readonly string SIGNAL_CONVERT_DATATYPE = "SignalType";
        public static readonly string SIGNAL_CONVERT_PSIGVALUE = "pSigValue";

        // From Raw to InterfaceData (Scaling/Offset)
        public static readonly string SIGNAL_CONVERT_SCALING = "Scaling";
        public static readonly string SIGNAL_CONVERT_OFFSET = "Offset";
        /// <summary>
        /// Tolerance for comparing double values such as scaling and offset.
        /// </summary>
        public static readonly double EPSILON = 0.0000001;

        public static readonly uint J1939_STACK_LOGGER_ID = 4128u;

        /// <summary>
        /// File name used for the default database.
        /// </summary>
        public static readonly string DEFAULT_DATABASE_NAME = "J1939Default.db";
    }
}
