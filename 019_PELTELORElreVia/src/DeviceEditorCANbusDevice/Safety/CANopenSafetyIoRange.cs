/*
 * Holds the names, type strings and ids used to read and write the safe I/O range and SRDO
 * configuration. It also defines SafetyCANSlaveParameter, a CANSlaveParameter that always reports
 * itself as safety. That class routes ReadConfig and SaveConfig by connector kind: safety
 * connectors load and store the object dictionary plus the safe I/O ranges through
 * SafetyIoRangeHelper, while other connectors fall back to the base behaviour.
 */
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary;
using System;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.Safety
{
    public static class CANopenSafetyConstants
    {
        #region Helper to read & write SafeIORanges configuration

        public static readonly int CANOPENSAFETYDEVICE_MODULETYPE = 0x1A;

        /// <summary>
        /// Namespace prefix that is joined to a type name with ":", as SRDO_CONFIG_TYPE shows.
        /// SAFEIORANGE_TYPE is kept without it.
        /// </summary>
        public static readonly string DATATYPE_NAMESPACE = "localTypes";

        public static readonly string SAFEIORANGE_TYPE = "Struct_SafeIoRange";

        /// <summary>
        /// Names of the members of the safe I/O range structure.
        /// </summary>
        public const string STRUCT_SAFEIORANGE_RANGENAME = "RangeName";

        public const string STRUCT_SAFEIORANGE_DATATYPE = "DataType";

        public const string STRUCT_SAFEIORANGE_COUNT = "Count";

        public const string STRUCT_SAFEIORANGE_INVERSEOBJECTINDEX = "InverseObjectIndex";

        public const string STRUCT_SAFEIORANGE_PLAINOBJECTINDEX = "PlainObjectIndex";

        public const string STRUCT_SAFEIORANGE_FORCENEWSRDO = "ForceNewSRDO";

        public static readonly UInt32 SAFEIORANGES_ID = 11;

        /// <summary>
        /// Evaluates to "localTypes:Struct_SRDOCommunicationParameter".
        /// </summary>
        public static readonly string SRDO_CONFIG_TYPE = DATATYPE_NAMESPACE + ":" + "Struct_SRDOCommunicationParameter";

        /// <summary>
        /// Names of the members of the SRDO communication parameter structure.
        /// </summary>
        public static readonly string SRDO_CONFIG_COBID1 = "COBID1";

        public static readonly string SRDO_CONFIG_COBID2 = "COBID2";

        public static readonly string SRDO_CONFIG_LENGTH = "Length";

        public static readonly string SRDO_CONFIG_SCT = "SCT";

        public static readonly string SRDO_CONFIG_SRVT = "SRVT";

        public static readonly string SRDO_CONFIG_CRC = "CRC";

        public static readonly string SRDO_CONFIG_CRCSUBINDEX = "CRCSubIndex";

        public static readonly string SRDO_CONFIG_REFRESHTIME = "RefreshTime";

        public static readonly string SRDO_CONFIG_DIRECTION = "Direction";

        /// <summary>
        /// Type text of a two-element DWORD array, indices 0 and 1.
        /// </summary>
        public static readonly string SRDO_DIRECTION_TYPE = "std:ARRAY [0..1] OF DWORD";

        public static readonly UInt32 SRDO_DIRECTION_ID = 10;

        /// <summary>
        /// The SRDO communication objects 0x1301..0x1340; their parameter ids are the index shifted left by 12.
        /// </summary>
        public const int SRDO_BASE_IDX = 0x1301;

        /// <summary>
        /// Inclusive upper bound. Together with SRDO_BASE_IDX it spans 0x1340 - 0x1301 + 1 = 64
        /// objects.
        /// </summary>
        public const int SRDOMAX_IDX = 0x1340;

        /// <summary>
        /// For example, 0x1301 &lt;&lt; 12 gives 0x01301000.
        /// </summary>
        public const int SRDO_INDEX_BITSHIFT = 12;

        /// <summary>
        /// Tag of the safe I/O channel parameters: 0x1000'0000 + 0x0001, the object index and sub-index above it.
        /// </summary>
        public const uint CANOPENSAFETY_PDO_BASETAG_1 = 0x10000001;

        #endregion
    }


    /// <summary>
    /// Safety variant of the CAN slave parameters, tied to the safety editor that created it.
    /// </summary>
    public class SafetyCANSlaveParameter : CANSlaveParameter
    {
        public CANopenSafetySlaveDeviceEditor SafeEditor;

        public SafetyIoRangeHelper SafetyIoRangeMgr; // initialized in constructor because of method dependency

        /// <summary>
        /// Cleared whenever the object dictionary reports a change.
        /// </summary>
        private ObjectDictionary.MappingFinder _mappingFinder;

        public override bool IsSafety
        {
            get { return true; }
        }

        public SafetyCANSlaveParameter(CANBusLocalDeviceEditor editor, CANopenSafetySlaveDeviceEditor safeEditor)
            : base(editor)
        {
            SafeEditor = safeEditor;
            SafetyIoRangeMgr = new SafetyIoRangeHelper(this);
        }

        public ObjectDictionary.MappingFinder SRDOMappingFinder
        {
            get { return _mappingFinder ?? new ObjectDictionary.MappingFinder(OD); }
        }

        /// <summary>
        /// Dropping the finder after the base handler has run means none is kept that was built
        /// over the dictionary before the change.
        /// </summary>
        protected override void _OD_ODChanged(object sender, ODObjectEventArgs e)
        {
            base._OD_ODChanged(sender, e);

            _mappingFinder = null;
        }

        /// <summary>
        /// On a safety connector, both the dictionary and the safe ranges come from the connector
        /// itself, and the early return keeps the base loader from running as well.
        /// </summary>
        public override void ReadConfig(IConnector con)
        {
            // Safe connector id ?
            if (ConfigHelper.IsCANDeviceSafetyConnector(con))
            {
                // Load plain parameters from connector configuration
                OD.LoadFromConfig(con);

                // Load safety only parameter from connector configuration
                SafetyIoRangeMgr.ReadConfig(con);
                return;
            }

            // Else unsafe connector id, load from device
            base.ReadConfig(con);
        }

        /// <summary>
        /// A safety connector receives the safe ranges and then the dictionary, without the base
        /// save. Any other connector first gets SaveUnsafeConfig and then the base save.
        /// </summary>
        public override void SaveConfig(IConnector contomodify)
        {
            // Safe connector?
            if (ConfigHelper.IsCANDeviceSafetyConnector(contomodify))
            {
                // Save safely typed io ranges into the configuration
                SafetyIoRangeMgr.SaveSafeConfig(contomodify);

                OD.SaveToConfig(this, contomodify);
                    return;
            }
            
            // Else unsafe connector
            SafetyIoRangeMgr.SaveUnsafeConfig();

            base.SaveConfig(contomodify);               
        }

        public override bool CheckObjectExisting(UInt32 uiIndex)
        {
            // The ?. guard covers calls made before the constructor body assigns SafetyIoRangeMgr,
            // such as one from the base constructor; the base check alone then decides.
            return (SafetyIoRangeMgr?.CheckObjectExisting(uiIndex) ?? false) || base.CheckObjectExisting(uiIndex);
        }

    }
}
