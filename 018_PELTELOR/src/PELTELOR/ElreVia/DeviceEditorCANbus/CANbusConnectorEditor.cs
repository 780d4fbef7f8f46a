/*
 * Central identifiers for CAN connector editing, plus the editors that show CAN bus, CANopen
 * master, CANopen module and CANopen remote device connectors. CANConstants groups numeric
 * parameter ids, type ids, parameter and struct names, and required library names.
 * CANbusConnectorEditorBase keeps the parameter filter, the frame and the page list. Each subclass
 * rebuilds its pages in Reload, hands each page the frame, the ConnectorId and, where the page has
 * one, a back-reference to the editor. Save and Select then route to those pages, so the frame
 * must be set and Reload must run before Pages, Save or Select are used.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using System.Drawing;
using PELTELOR.ElreVia.Controls;
using System.IO;
using PELTELOR.ElreVia.ObjectsWin;
using System.Collections;
using PELTELOR.ElreVia.Engine;
using PELTELOR.ElreVia.Engine.Compiler;
using PELTELOR.ElreVia.OnlineDevice;
using System.Diagnostics;
using System.Threading;
using PELTELOR.ElreVia.ControlsContrib.DatCoViewer;
using PELTELOR.ElreVia.ControlsContrib.GenericGridView;
using PELTELOR.ElreVia.ControlsContrib;
using PELTELOR.ElreVia.DeviceObject.FlagConstants;
using PELTELOR.ElreVia.OnlineWin;
using PELTELOR.ElreVia.CanEdsFile;
using CANConfig;
using System.Linq;
using System.Reflection;
using PELTELOR.ElreVia.Controls.Reuse;
using PELTELOR.ElreVia.Core.Objects.Reuse;
using PELTELOR.ElreVia.DeviceEditor.Reuse;
using PELTELOR.ElreVia.ObjectsWin.Reuse;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
    /// <summary>
    /// Shared lookup values for the CAN editors; it has no behaviour beyond the one-time
    /// initialisation of its static readonly fields.
    /// </summary>
    public static class CANConstants
    {
		/// <summary>
		/// The public ids are static readonly and are read at run time, while the internal ones are
		/// const and are copied into each place that uses them at compile time, so changing a const
		/// needs a rebuild of every caller in the assembly.
		/// </summary>
		public static readonly uint CANBUS_LOGGER_ID = 0x101F;
		internal const uint CANOPEN_SLAVE_STACK_LOGGER_ID = 0x1022;
		public static readonly uint CANOPENSTACK_LOGGER_ID = 0x1021;
		internal const uint J1939_STACK_LOGGER_ID = 0x1020;

		/// <summary>
		/// Type ids are int while the parameter ids further down are uint, so comparisons between
		/// the two groups need an explicit conversion.
		/// </summary>
		public static readonly int CAN_TYPE = 15;		// 0x00F
		public static readonly int CANOPEN_MANAGER = 16;
		public static readonly int LOCAL_DEVICE = 17;
		public static readonly int REMOTE_DEVICE = 18;
		public static readonly int CAN_MODULE = 19;
		public static readonly int SAFE_REMOTE_DEVICE = 21;

		public static readonly int CAN_DEVICE_MODULE_CONTYPE = 257;

		public static readonly string CANMODULE_INTERFACE_NAME = "CANopen-Module";

		/// <summary>
		/// Parameter ids looked up on the bus connector; only the names say what each one holds.
		/// </summary>
		public static readonly uint CAN_CANBUS_BAUDRATE 		= 0;
		public static readonly uint CAN_CANBUS_NETID 			= 2;
		public static readonly uint CAN_SUPPORTED_BAUDRATES 	= 3;
		public static readonly uint CAN_CANBUS_FDTBLOCKACCESS 	= 0x00001000;

		/// <summary>
		/// Ids from 255 upward form their own numbering, separate from the small ids above.
		/// CAN_TIMEPRODUCERCOBID and CAN_TIMEPRODUCERINTERVALL are const and so can be used as
		/// switch case labels, while the static readonly ones cannot.
		/// </summary>
		public static readonly uint CAN_SUPPRESS1006H	 	= 255;
		public static readonly uint CAN_SYNCPERIOD		 	= 256;
		public static readonly uint CAN_SYNCENABLE		 	= 257;
		public static readonly uint CAN_SYNCCOBID		 	= 258;
		public static readonly uint CAN_SYNCWINDOWLENGTH	= 259;
		public static readonly uint CAN_SYNCENABLECONSUMER	= 260;
		public static readonly uint CAN_AUTOSTART		 	= 261;
		public static readonly uint CAN_START_SLAVES		 	= 262;
		public static readonly uint CAN_NMT_START_ALL = 263;
        public static readonly uint CAN_OPTIONAL_SLAVE_POLLING = 264;
        public static readonly uint CAN_NMT_ERROR_BEHAVIOUR = 265;
		public const uint CAN_TIMEPRODUCERCOBID	= 290;
		public const uint CAN_TIMEPRODUCERINTERVALL 	= 291;
        public static readonly uint CAN_REDUNDANCY_NODEID = 284;
        public static readonly uint CAN_REDUNDANCY_HEARTBEAT_WAITTIME = 285;
		public static readonly uint CAN_HEARRTBEATTIME	= 272;
		public static readonly uint CAN_HEARTBEATENABLE	= 273;
		public static readonly uint CAN_HEARRTBEATNODEID	= 274;
		public static readonly uint CAN_HEARRTBEATRATIO		= 275;
		public static readonly uint CAN_OPTIONAL_DEVICE_DEFAULT		= 276;
		public static readonly uint CAN_SDOTIMEOUT_DEFAULT		= 277;
		public static readonly uint CAN_RESETNODE_DEFAULT		= 278;
		public static readonly uint CAN_PREFERRED_SUPERVISING_MECHANISM = 279;
        public static readonly uint CAN_EMCY_DEFAULT = 280;
		public static readonly uint CAN_EXPERTSETTINGS_DEFAULT		= 281;
		public static readonly uint CAN_SUPPORTDEVICESCAN		= 282;
        public static readonly uint CAN_EXPLICITDEACTIVATINGPDOS_DEFAULT = 283;
		public static readonly uint CAN_SUPPORTED_FEATURES		= 287;
		public static readonly uint CAN_DISABLE_CONDITIONALCOMPILE = 0x00001000;
		public static readonly uint CAN_DISABLE_DIAGSTRINGS = 0x00001001;
		public static readonly uint CAN_SHOW_LOGGER = 0x00001002;
		public static readonly uint CAN_CANMANAGERNODEID = 288;

		/// <summary>
		/// The required and current configuration versions are kept as raw uint values; nothing in
		/// this class compares them.
		/// </summary>
		public static readonly uint CAN_REQUIREDCONFIG_VERSION	= 0x0;
		public static readonly uint CAN_CONFIG_VERSION			= 0x70001000;

		/// <summary>
		/// Per-device parameter ids, as opposed to the bus ids above; values such as 0x1 and 0x2
		/// repeat numbers used in the bus group, so the group a value comes from matters.
		/// </summary>
		public static readonly uint CAN_DEVICE_SUPPORTEDFUNCTIONS = 0x0;
		public static readonly uint CAN_DEVICE_NODEID = 0x1;
		public static readonly uint CAN_DEVICE_GENERALOPTIONS	= 0x2;
		public static readonly uint CAN_DEVICE_GRANULARITY = 0x3;
		public static readonly uint CAN_DEVICE_NROFRXPDO = 0x4;
		public static readonly uint CAN_DEVICE_NROFTXPDO = 0x5;

		/// <summary>
		/// Numeric id and string name are kept side by side for the same setting, so code that
		/// looks the setting up by name and code that looks it up by id can find the same value.
		/// </summary>
		public static readonly uint CAN_DEVICE_NODEIDSAVED 		= 0x10;
		public static readonly string CAN_PARAMETER_NODEIDSAVED = "NODEIDSAVED";

		/// <summary>
		/// CAN_PARAMETER_SDOTIMEOUT contains a space, so any exact string match must keep it.
		/// </summary>
		public static readonly uint CAN_DEVICE_SDOTIMEOUT= 0x11;
		public static readonly uint CAN_DEVICE_CONFIGURED_BAUDRATE = 0x12;
		public const string CAN_PARAMETER_SDOTIMEOUT = "SDO Timeout";

        public static readonly uint CAN_DEVICE_EXPLICITDEACTIVATEPDO = 0x13;
        public static readonly string CAN_PARAMETER_UPDATE_ID_MISMATCH = "DeviceUpdateIDMismatch";
        public static readonly uint CAN_DEVICE_UPDATE_FORCE_PDO_UPDATE = 0x1A;
		public const string CAN_PARAMETER_EXPLICITDEACTIVATEPDO = "ExplicitDeactivatePDOs";
        public static readonly uint DISABLEGENERATEIOMAPPING_ID = 0x20;
        public static readonly uint MODULE_DIAG_TYPE_ID = 0x21;

		/// <summary>
		/// These two are int, unlike the neighbouring uint ids, and need a conversion wherever a
		/// uint id is expected.
		/// </summary>
		public static readonly int CAN_DEVICE_SUPPORTED_RPDOS = 0x23;
		public static readonly int CAN_DEVICE_SUPPORTED_TPDOS = 0x24;

		/// <summary>
		/// CAN_DEVICE_EXPERTSETTINGS is the id the remote device editor reads from the connector's
		/// HostParameterSet to set ExpertPDOSettings.
		/// </summary>
		public static readonly uint CAN_DEVICE_EXPERTSETTINGS = 0x200;
		public static readonly string CAN_PARAMETER_EXPERTSETTINGS = "EXPERTSETTINGS";
		public static readonly uint CAN_PDO_AUTOCONFIG = 0x100;

		/// <summary>
		/// Ids from here on are 32-bit values laid out as fixed hex patterns rather than small
		/// counters.
		/// </summary>
		public static readonly uint CAN_DEVICE_DEVICETYPE = 				0x01000000;

		public static readonly uint CAN_DEVICE_SYNC						=	0x01005000;
		public static readonly uint CAN_DEVICE_SYNCWINDOWLENGTH 		=	0x01007000;

		public static readonly uint CAN_DEVICE_NODEGUARDING				=	0x0100C000;

		public static readonly uint CAN_DEVICE_EMERGENCY 			= 0x01014000;
		public static readonly uint CAN_DEVICE_GENERICEMCYCOBID     =   0x01014001;
		public static readonly uint CAN_DEVICE_EMCYINHIBITTIME		=   0x01015000;

		public static readonly uint CAN_DEVICE_HEARTBEATPRODUCERTIME = 		0x01017000;

		public static readonly uint CAN_DEVICE_RESETNODE_SUBINDEX	=	0x01011000;

		public static readonly uint CAN_DEVICE_TIMESTAMP = 		0x01012000;
		/// <summary>
		/// Consumer 1 and consumer 127 are 0x7E0 (2016) apart, and 2016 / 126 = 16, so consecutive
		/// consumer ids are 16 apart; consumer 2 would be 0x11016020.
		/// </summary>
		public static readonly uint CAN_DEVICE_HEARTBEATCONSUMER1   =   0x11016010;
		public static readonly uint CAN_DEVICE_HEARTBEATCONSUMER127   = 0x110167F0;

		/// <summary>
		/// The three check ids are also 0x10 apart, matching the step used by the heartbeat
		/// consumer ids.
		/// </summary>
		public const uint CAN_DEVICE_CHECKVENDORDID = 0x11018010;
		public const uint CAN_DEVICE_CHECKPRODUCTNUMBER = 0x11018020;
		public const uint CAN_DEVICE_CHECKREVISIONNUMBER = 0x11018030;

		/// <summary>
		/// Start and end bounds of the PDO ranges follow, so code that scans the ranges must treat
		/// each end value as part of the range.
		/// </summary>
		public static readonly uint CAN_SDOCHANNEL_CONFIGLENGTH = 0x01200000;
		public static readonly uint CAN_SDOCHANNEL_CONFIG		 = 0x01200001;

		public static readonly uint CAN_PDORECEIVE_NUMBER_SUPPORTED = 0x4;
		public static readonly uint CAN_PDORECEIVE_START_ADDRESS = 0x01400000;
		public static readonly uint CAN_PDORECEIVE_END_ADDRESS = 0x015FF001;

		public static readonly uint CAN_PDORECEIVE_MAPPING_START_ADDRESS = 0x11600010;

		public static readonly uint CAN_PDORECEIVE_MAPPING_END_ADDRESS = 0x117FFFF1;
		/// <summary>
		/// Step sizes for walking the receive mapping range: 16 per parameter and 4096 (0x1000) per
		/// PDO; for example, one parameter step from 0x11600010 gives 0x11600020.
		/// </summary>
		public static readonly uint CAN_PDORECEIVE_MAPPING_INCREMENT_PER_PARAM = 16;
		public static readonly uint CAN_PDORECEIVE_MAPPING_INCREMENT_PER_PDO = 4096;

		public static readonly uint CAN_PDOTRANSMIT_NUMBER_SUPPORTED = 0x5;
		public static readonly uint CAN_PDOTRANSMIT_START_ADDRESS = 0x01800000;
		public static readonly uint CAN_PDOTRANSMIT_END_ADDRESS = 0x019FF001;

		public static readonly uint CAN_PDOTRANSMIT_MAPPING_START_ADDRESS = 0x11A00010;

		public static readonly uint CAN_PDOTRANSMIT_MAPPING_END_ADDRESS = 0x11BFFFF1;

		/// <summary>
		/// SDO id bases; CAN_SDO_VALUE_START_ADDRESS lies 0x10000 above CAN_SDO_START_ADDRESS.
		/// </summary>
		public static readonly uint CAN_NUMBER_OF_SDO_ADDRESS = 0x20000000;
		public static readonly uint CAN_SDO_START_ADDRESS = 0x20001000;
		public static readonly uint CAN_SDO_VALUE_START_ADDRESS = 0x20011000; 

		/// <summary>
		/// Custom item of the diagnosis parameters: they are no SDOs to send.
		/// </summary>
		public static readonly string CAN_EMPTY_SDO = "EmptySDO";
		/// <summary>
		/// Declared as ulong, unlike the uint ids, so assigning it to a uint needs an explicit
		/// cast.
		/// </summary>
		public static readonly ulong SDO_PROTOCOL_TIMEOUT = 0x5040000;

		/// <summary>
		/// Names of a bitfield parameter and of its individual flags; a flag is found by the exact
		/// string.
		/// </summary>
		public static readonly string CAN_BITFIELD_FLAGS_Options										= "FLAGS_Options";
		public static readonly string CAN_GENERALOPTIONS_FLAG_DCF_WRITE									= "FLAG_DCF_Write";
		public static readonly string CAN_GENERALOPTIONS_FLAG_CREATEALLSDOS								= "FLAG_CreateAllSDOs";
		public static readonly string CAN_GENERALOPTIONS_FLAG_OPTIONAL									= "FLAG_Optional";
		public static readonly string CAN_GENERALOPTIONS_FLAG_NOTINITIALIZE								= "FLAG_NotInitialize";
		public static readonly string CAN_GENERALOPTIONS_FLAG_RESETNODE									= "FLAG_ResetNode";

		public static readonly string CAN_BITFIELD_SUPPORTED_FUNCTIONS									= "FLAGS_SupportedFunctions";
		public static readonly string CAN_SUPPORTED_NODEGUARDING_SUPPORTED								= "Nodeguarding_Supported";
		public static readonly string CAN_SUPPORTED_HEARTBEATCONSUMING_SUPPORTED						= "HeartbeatConsuming_Supported";
		public static readonly string CAN_SUPPORTED_HEARTBEATPRODUCING_SUPPORTED						= "HeartbeatProducing_Supported";
		public static readonly string CAN_SUPPORTED_TIMESTAMP_SUPPORTED									= "TimeStamp_Supported";
		public static readonly string CAN_SUPPORTED_TIME29BITCOBID										= "Time29BitCOBID";
		public static readonly string CAN_SUPPORTED_TIMEHIGHRESOLUTION									= "TimeHighResolution";
		public static readonly string CAN_SUPPORTED_SYNC_SUPPORTED										= "Sync_Supported";
		public static readonly string CAN_SUPPORTED_SYNC29BITCOBID										= "Sync29BitCOBID";
		public static readonly string CAN_SUPPORTED_SYNCWINDOWLENGTHAVAILABLE							= "SyncWindowLengthAvailable";
		public static readonly string CAN_SUPPORTED_EMCY_SUPPORTED										= "EMCY_Supported";
		public static readonly string CAN_SUPPORTED_EMCY29BITCOBID										= "EMCY29BitCOBID";

		/// <summary>
		/// One flag name for each supported baud rate, with the rate written in the name.
		/// </summary>
		public static readonly string CAN_SUPPORTED_BAUDRATE_10											= "Baudrate_10";
		public static readonly string CAN_SUPPORTED_BAUDRATE_20											= "Baudrate_20";
		public static readonly string CAN_SUPPORTED_BAUDRATE_50											= "Baudrate_50";
		public static readonly string CAN_SUPPORTED_BAUDRATE_100										= "Baudrate_100";
		public static readonly string CAN_SUPPORTED_BAUDRATE_125										= "Baudrate_125";
		public static readonly string CAN_SUPPORTED_BAUDRATE_250										= "Baudrate_250";
		public static readonly string CAN_SUPPORTED_BAUDRATE_500										= "Baudrate_500";
		public static readonly string CAN_SUPPORTED_BAUDRATE_800										= "Baudrate_800";
		public static readonly string CAN_SUPPORTED_BAUDRATE_1000										= "Baudrate_1000";

		public static readonly string CAN_SUPPORTED_SIMPLEBOOTUPMASTER									= "SimpleBootupMaster";
		public static readonly string CAN_SUPPORTED_SIMPLEBOOTUPSLAVE									= "SimpleBootupSlave";
		public static readonly string CAN_SUPPORTED_RXPDOS												= "RXPDOs";
		public static readonly string CAN_SUPPORTED_TXPDOS												= "TXPDOs";
		public static readonly string CAN_SUPPORTED_RXPDOMAPPING										= "RXPDOMapping";
		public static readonly string CAN_SUPPORTED_TXPDOMAPPING										= "TXPDOMapping";
		public static readonly string CAN_SUPPORTED_DYNAMICCHANNELSSUPPORTED							= "DynamicChannelsSupported";
		public static readonly string CAN_SUPPORTED_GROUPMESSAGINGSUPPORTED								= "GroupMessagingSupported";
		public static readonly string CAN_SUPPORTED_MULTIPLESDOCHANNELS									= "MultipleSDOChannelsSupported";
		public static readonly string CAN_SUPPORTED_INHIBITTIME_AVAILABLE								= "InhibitTimeAvailable";

		public static readonly string CAN_STRUCT_TIMESTAMP												= "Struct_TimeStampParameters";
		public static readonly string CAN_TIMESTAMP_TIME_CONSUMING_ENABLE								= "TimeConsumingEnable";
		public static readonly string CAN_TIMESTAMP_TIME_PRODUCING_ENABLE								= "TimeProducingEnable";
		public static readonly string CAN_TIMESTAMP_TIME_PRODUCING_COBID								= "TimeProducingCOBID";

		public static readonly string CAN_STRUCT_NODEGUARDING												= "Struct_NodeGuardingParameters";
		public static readonly string CAN_NODEGUARDING_GUARDTIME											= "GuardTime";
		public static readonly string CAN_NODEGUARDING_LIFETIMEFACTOR									= "LifeTimeFactor";
		/// <summary>
		/// Default node guarding values, kept as uint next to the string names of the fields they
		/// fill.
		/// </summary>
		public static readonly uint	 CAN_NODEGUARDING_LIFETIME_DEFAULT										= 2;
		public static readonly uint	CAN_NODEGUARDING_GUARDTIME_DEFAULT										= 200;

		public static readonly string CAN_STRUCT_EMERGENCY												= "Struct_EMCYParameters";
		public static readonly string CAN_EMERGENCY_ENABLE												= "EMCYEnable";
		public static readonly string CAN_EMERGENCY_GENERICEMCYCOBID									= "GenericEMCYCOBID";
		public static readonly string CAN_EMERGENCY_EMCYCOBID											= "EMCYCOBID";

		public static readonly string CAN_HEARTBEAT_CONSUMING_NODE_ID									= "HeartbeatConsumingNodeID";
		public static readonly string CAN_HEARTBEAT_CONSUMING_HEARTBEATTIME								= "HeartbeatTime";
		public static readonly string CAN_STRUCT_HEARTBEAT												= "Struct_HeartbeatConsumingParameters";

		/// <summary>
		/// Heartbeat defaults are ushort, a narrower type than the other defaults.
		/// </summary>
		public static readonly ushort CAN_HEARTBEATTIME_DEFAULT											= 200;
		public static readonly ushort CAN_HEARTBEATRATIO_DEFAULT										= 150;

		public static readonly string CAN_STRUCT_SYNC													= "Struct_SyncParameters";
		public static readonly string CAN_SYNC_SYNCCOBID												= "SyncCOBID";
		public static readonly string CAN_SYNC_COMMCYCLEPERIOD											= "CommCyclePeriod";
		public static readonly string CAN_NAME_GENERIC_COBID											= "Generic COBID";
		
		public static readonly string CAN_NAME_PROCESS_BY_CANOPENMANAGER								= "Process by CANopenManager";
		public static readonly string CAN_NAME_SETTINGS													= "Settings";

		public static readonly string CAN_STRUCT_PDO_COMMUNICATION_PARAMETER								= "Struct_PDOCommunicationParameter";
		public static readonly string CAN_STRUCT_PDO_PARAMETER											= "Struct_PDOParameters";
		public static readonly string CAN_STRUCT_PDO_MAPPING											= "Struct_PDOMappingEntry";
		/// <summary>
		/// CAN_PARAMETER_PDO_INDEX and CAN_PARAMETER_PDO_MAPPING_INDEX have the same text "Index",
		/// so a lookup by name cannot tell them apart without knowing which struct it is in.
		/// </summary>
		public const string CAN_PARAMETER_PDO_INDEX = "Index";
		public const string CAN_PARAMETER_PDO_SUBINDEX = "Subindex";
		public const string CAN_PARAMETER_PDO_STARTBIT = "Startbit";
		public const string CAN_PARAMETER_PDO_ENDBIT = "Endbit";
		public const string CAN_PARAMETER_PDO_MAPPING_INDEX = "Index";
		/// <summary>
		/// The mapping sub-index name is "SubIndex" with a capital I, while the PDO and SDO names
		/// below use "Subindex", so the two are not the same under an ordinal (case-sensitive)
		/// comparison.
		/// </summary>
		public const string CAN_PARAMETER_PDO_MAPPING_SUBINDEX = "SubIndex";
		public const string CAN_PARAMETER_PDO_MAPPING_OBJECTLENGTH = "ObjectLength";

		public static readonly string CAN_STRUCT_SDO													= "Struct_SDOParameters";
		public static readonly string CAN_PARAMETER_SDO_INDEX 											= "Index";
		public static readonly string CAN_PARAMETER_SDO_SUBINDEX 										= "Subindex";
		public static readonly string CAN_PARAMETER_SDO_VALUE											= "Value";
		public static readonly string CAN_PARAMETER_SDO_SIZE 											= "Size";
        public static readonly string CAN_PARAMETER_SDO_ABORTIFERROR = "AbortIfError";
		public static readonly string CAN_PARAMETER_SDO_JUMPTOLINE										= "JumpToLine";
		public static readonly string CAN_PARAMETER_SDO_LINE											= "Line";

		/// <summary>
		/// This name contains spaces, unlike most of the parameter names.
		/// </summary>
		public static readonly string CAN_PARAMETER_PDO_NUMBER											= "Number of Params";
		public static readonly string CAN_BITFIELD_PDO_PARAMETER										= "FLAGS_PDOParameters";

		public static readonly string CAN_PARAMETER_PDO_COBID											= "COBID";
		public static readonly string CAN_PARAMETER_PDO_TRANSMISSIONTYPE 								= "TransmissionType";
		public static readonly string CAN_PARAMETER_PDO_INHIBITTIME      								= "InhibitTime";
		public static readonly string CAN_PARAMETER_PDO_EVENTTIME        								= "EventTimer";
		public static readonly string CAN_PARAMETER_PDO_PARAMETERAVAILABLE    							= "PDOParameterAvailable";
		public static readonly string CAN_PARAMETER_PDO_INHIBITTIMEAVAILABLE							= "PDOInhibitTimeAvailable";
		public static readonly string CAN_PARAMETER_PDO_EVENTTIMEAVAILABLE								= "PDOEventTimerAvailable";

		public static readonly string PREFIX_COMMON = "Common";
		public static readonly string INTERFACE_EDS = "EDS";
		public static readonly string FILEID_NATIVEDESCRIPTION = "NativeDescription";
		/// <summary>
		/// Built when the class is initialised; with the values above it becomes
		/// "Common.File.EDS.NativeDescription".
		/// </summary>
		public static readonly string FILEKEY_COMMON_EDS = PREFIX_COMMON + ".File." + INTERFACE_EDS + "." + FILEID_NATIVEDESCRIPTION;

		/// <summary>
		/// Struct names for integer widths of 24, 40, 48 and 56 bits.
		/// </summary>
		public static readonly string CAN_STRUCT_SIGNED24 = "Struct_Signed24";
		public static readonly string CAN_STRUCT_UNSIGNED24 = "Struct_Unsigned24";
		public static readonly string CAN_STRUCT_SIGNED40 = "Struct_Signed40";
		public static readonly string CAN_STRUCT_UNSIGNED40 = "Struct_Unsigned40";
		public static readonly string CAN_STRUCT_SIGNED48 = "Struct_Signed48";
		public static readonly string CAN_STRUCT_UNSIGNED48 = "Struct_Unsigned48";
		public static readonly string CAN_STRUCT_SIGNED56 = "Struct_Signed56";
		public static readonly string CAN_STRUCT_UNSIGNED56 = "Struct_Unsigned56";

		//required libraries
		public static readonly string REQUIREDLIB_CANOPENSTACK = "PELTELOR CANopenStack";
		/// <summary>
		/// Required library names and versions are plain strings, apart from the FDT driver version
		/// below.
		/// </summary>
		public static readonly string REQUIREDLIB_CANCONFIG = "CanConfig";
		public static readonly string REQUIREDLIB_CANCONFIG_VERSION = "3.0.0.1";
        public static readonly string REQUIREDLIB_VENDOR_3S = "PELTELOR - Smart Software Solutions GmbH";

		public static readonly string REQUIREDLIB_FDT_CANOPEN_DRIVER = "FDT_CANOpenDriver";
        /// <summary>
        /// The Version constructor parses this string when the class is initialised; a malformed
        /// string would throw and make the whole of CANConstants unusable through a
        /// TypeInitializationException.
        /// </summary>
        public static readonly Version REQUIREDLIB_FDT_CANOPEN_DRIVER_VERSION = new Version("3.4.1.20");

        //Remote Device
        public static readonly string REMOTEDEVICE_FB_NAME = "CANRemoteDevice";
        /// <summary>
        /// The "$(DeviceName)" text is kept literally here; nothing in this class substitutes it.
        /// </summary>
        public static readonly string REMOTEDEVICE_FB_BASENAME = "$(DeviceName)";
        public static readonly string REMOTEDEVICE_FB_INITIALIZE_METHOD = "Initialize";

		/// <summary>
		/// Names of range types used for node id and granularity values.
		/// </summary>
		public static readonly string CAN_RANGETYPE_NODEID = "RangeNodeID";
		public static readonly string CAN_RANGETYPE_GRANULARITY = "RangeGranularity";

		//Signed/UnsignedX structures
		public static readonly string CAN_STRUCT_BYTE1 = "Item1";
		/// <summary>
		/// Item names go from Item1 to Item7, one for each byte of the widest struct, which is 56
		/// bits, or 7 bytes.
		/// </summary>
		public static readonly string CAN_STRUCT_BYTE2 = "Item2";
		public static readonly string CAN_STRUCT_BYTE3 = "Item3";
		public static readonly string CAN_STRUCT_BYTE4 = "Item4";
		public static readonly string CAN_STRUCT_BYTE5 = "Item5";
		public static readonly string CAN_STRUCT_BYTE6 = "Item6";
		public static readonly string CAN_STRUCT_BYTE7 = "Item7";
    }


	/// <summary>
	/// Common base for all the CAN connector editors. Subclasses fill _page and _allPages through
	/// GeneralReload, or override Pages and Select to use their own fields.
	/// </summary>
	public abstract class CANbusConnectorEditorBase : IConnectorEditor, IBaseDeviceEditor, IBaseDeviceEditor2
	{
		/// <summary>
		/// Filter handed in at construction and returned unchanged by GetParameterFilter.
		/// </summary>
		protected HideParameterDelegate _paramFilter = null;
		protected IConnectorEditorFrame _parentFrame;
		protected UserControl _control = null;
		protected IEditorPage _page = null;
		protected IEditorPage[] _allPages;

		/// <summary>
		/// The device object and the connector are not stored; subclasses get the device later
		/// through ConnectorEditorFrame.
		/// </summary>
		protected CANbusConnectorEditorBase(IDeviceObject deviceObject, IConnector connector, HideParameterDelegate paramFilter)
		{
			_paramFilter = paramFilter;
		}

		#region IConnectorEditor Member

		public virtual IConnectorEditorFrame ConnectorEditorFrame
		{
			get { return _parentFrame; }
			set
			{
				// A null frame is ignored, so once a frame has been set it cannot be cleared
				// through this setter.
				if (value == null)
					return;

				_parentFrame = value;
			}
		}

		public HideParameterDelegate GetParameterFilter()
		{
			return _paramFilter;
		}

		/// <summary>
		/// Set by the host before Reload; subclasses copy it into each page they create.
		/// </summary>
		public int ConnectorId { get; set; }

		public abstract void Reload();

		public abstract void Save(bool bCommit);


		public virtual IEditorPage[] Pages
		{
			get { return _allPages; }
		}

		/// <summary>
		/// Always true, which asks the host to hide its generic parameter editor for these
		/// connectors.
		/// </summary>
		public virtual bool HideGenericEditor
		{
			get { return true; }
		}

		/// <summary>
		/// Stores the control and rebuilds the page list from it. A null control gives an empty
		/// page array, so Pages returns no pages and Select returns null for every position.
		/// </summary>
		protected virtual void GeneralReload(UserControl control)
		{
			_control = control;
			if (control != null)
			{
				// The as cast gives null when the control does not implement IEditorPage.
				_page = _control as IEditorPage;
				_allPages = new IEditorPage[] { _page };
			}
			else
			{
				_page = null;
				_allPages = new IEditorPage[0];
			}
		}

		/// <summary>
		/// Only position 0 is mapped, and it maps to the single page; any other position returns
		/// null.
		/// </summary>
		public virtual IEditorPage Select(long lPosition, int nOffset, int nLength)
		{
			if (lPosition == 0)
				return _page;
			else
				return null;
		}

		#endregion

        /// <summary>
        /// Returns 0 for every pair, so all positions are treated as equal.
        /// </summary>
        public int ComparePositions(long nPosition1, int nOffset1, long nPosition2, int nOffset2)
        {
            return 0;
        }
	}


	/// <summary>
	/// Editor for the plain CAN bus connector, showing one BusEditorPage.
	/// </summary>
	public class CANbusConnectorEditor : CANbusConnectorEditorBase
	{
		private BusEditorPage _editor;


		public CANbusConnectorEditor(IDeviceObject deviceObject, IConnector connector, HideParameterDelegate paramFilter)
			: base(deviceObject, connector, paramFilter)
		{
		}

		/// <summary>
		/// Passes a new frame on to the page when the page already exists; before Reload the page
		/// picks up the frame from this property instead.
		/// </summary>
		public override IConnectorEditorFrame ConnectorEditorFrame
		{
			get
			{
				return base.ConnectorEditorFrame;
			}
			set
			{
				base.ConnectorEditorFrame = value;
				if (_editor != null)
					_editor.ConnectorEditorFrame = value;
			}
		}

		/// <summary>
		/// Builds a new one-element array from _editor on each call instead of using _allPages;
		/// before Reload that element is null.
		/// </summary>
		public override IEditorPage[] Pages
		{
			get { return new IEditorPage[] { _editor }; }
		}

		/// <summary>
		/// A new page is created on each reload. The frame and ConnectorId are set before the
		/// page's own Reload so that call already sees them.
		/// </summary>
		public override void Reload()
		{
			_editor = new BusEditorPage();
			_editor.ConnectorEditorFrame = ConnectorEditorFrame;
			_editor.ConnectorId = this.ConnectorId;
			_editor.Reload();
		}

		public override void Save(bool bCommit)
		{
		}

	}

	/// <summary>
	/// Editor for the CANopen manager connector. It owns one MasterEditorPage and the stack
	/// features read from the device.
	/// </summary>
	public class CANopenMasterConnectorEditor : CANbusConnectorEditorBase
	{
        private MasterEditorPage _editor;

        
		public CANopenMasterConnectorEditor(IDeviceObject deviceObject, IConnector connector, HideParameterDelegate paramFilter)
            : base(deviceObject, connector, paramFilter)
		{
		}

		public override IConnectorEditorFrame ConnectorEditorFrame
		{
			get
			{
				return base.ConnectorEditorFrame;
			}
			set
			{
				base.ConnectorEditorFrame = value;
				if (_editor != null)
					_editor.ConnectorEditorFrame = value;
			}
		}

		/// <summary>
		/// Needs ConnectorEditorFrame to be set; with a null frame, GetAssociatedDeviceObject
		/// throws a NullReferenceException. StackFeatures is built before the page, so it is
		/// already set when the page is reloaded with Editor pointing back to this instance.
		/// </summary>
		public override void Reload()
		{
            //get the device configuration architecture from device device description file CAA
            IDeviceObject device = ConnectorEditorFrame.GetAssociatedDeviceObject(false);
            SupportedStackFeatures = new StackFeatures(device);

			_editor = new MasterEditorPage();
			_editor.ConnectorEditorFrame = ConnectorEditorFrame;
            _editor.Editor = this;
			_editor.ConnectorId = this.ConnectorId;
			_editor.Reload();
			// Registers the reloaded page with the base class, so the base Pages and Select return
			// it.
			GeneralReload(_editor);
		}

		/// <summary>
		/// Forwards to the page and so requires Reload to have run first; otherwise _editor is
		/// null.
		/// </summary>
		public override void Save(bool bCommit)
		{
			_editor.Save(bCommit);
		}

        /// <summary>
        /// TrySelect runs first, even for position 0, so the page always sees the request. The page
        /// is returned when it accepts the position or when the position is 0.
        /// </summary>
        public override IEditorPage Select(long lPosition, int nOffset, int nLength)
        {
            if (_editor.TrySelect(lPosition, nLength) || lPosition == 0)
                return _page;
            else
                return null;

        }

        /// <summary>
        /// Indicates what all features supported by a CANopen Stack (or device).
        /// </summary>
        public StackFeatures SupportedStackFeatures { get; private set; }

	}

	/// <summary>
	/// Editor for the CANopen module connector, with no page of its own.
	/// </summary>
	public class CANopenModuleConnectorEditor : CANbusConnectorEditorBase
	{

		public CANopenModuleConnectorEditor(IDeviceObject deviceObject, IConnector connector, HideParameterDelegate paramFilter)
            : base(deviceObject, connector, paramFilter)
		{
		}

		/// <summary>
		/// GeneralReload(null) leaves an empty page list, so Select returns null for every
		/// position, including 0.
		/// </summary>
		public override void Reload()
		{
			GeneralReload(null);
		}
        
		public override void Save(bool bCommit)
		{
		}

        
	}

    /// <summary>
    /// Editor for a CANopen remote device, with three pages: device settings, PDOs and SDOs. It
    /// also holds the EDS helper and the stack features that the pages can reach through their
    /// Editor reference.
    /// </summary>
    public sealed class CANopenRemoteDeviceConnectorEditor : CANbusConnectorEditorBase, IDisposable
    {
		private RemoteDeviceEditorPage _RemoteDevicepage;
        private RemoteDeviceSDOPage _RemoteDevicesdopage;
		private RemoteDevicePDOPage _RemoteDevicePDOPage;
		private EDSFileHelper _edshelper;

        public CANopenRemoteDeviceConnectorEditor(IDeviceObject deviceObject, IConnector connector, HideParameterDelegate paramFilter)
            : base(deviceObject, connector, paramFilter)
        {
        }

        /// <summary>
        /// Refreshes ExpertPDOSettings from the connector every time the pages are requested. A
        /// missing or empty parameter leaves the flag unchanged. Text that bool.TryParse rejects
        /// sets it to false, so "True" gives true but "1" gives false. The pages are returned in
        /// the order device, PDO, SDO.
        /// </summary>
        public override IEditorPage[] Pages
        {
            get {
				IConnector conn = this.ConnectorEditorFrame.GetConnector(this.ConnectorId, false);
				if (conn.HostParameterSet.Contains(CANConstants.CAN_DEVICE_EXPERTSETTINGS))
				{
					string sChecked = ((IDataElement)conn.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_EXPERTSETTINGS)).Value;
					if (!string.IsNullOrEmpty(sChecked))
					{
						bool bChecked;
						bool.TryParse(sChecked, out bChecked);
						this.ExpertPDOSettings = bChecked;
					}
				}
                return new IEditorPage[] { _RemoteDevicepage, _RemoteDevicePDOPage, _RemoteDevicesdopage }; 
            }
            
        }
		public override IEditorPage Select(long lPosition, int nOffset, int nLength)
		{
			if (lPosition == 0)
				return _RemoteDevicepage;
			// Position layout: the bits above the low 16 must equal 0x100000000 exactly, and the
			// low 16 bits hold the PDO number. For example, 0x100000005 selects PDO 5, 0x100000000
			// opens the PDO page with no PDO, and 0x200000001 returns null.
			if ((lPosition & ~0xFFFFL) == 0x100000000)
			{
				uint pdo = (uint)(lPosition & 0x0000FFFF);
				if (pdo > 0) // PDO is selected in tree
				{
					if (this._RemoteDevicePDOPage.IsHidden) // open PDO or PDO properties within page itself
					{
						// The index and the open flag are stored for the page to use later,
						// because a hidden page cannot open the properties now.
						this._RemoteDevicePDOPage.OpenPDOComIndex = pdo;
						this._RemoteDevicePDOPage.OpenPdoProperties = true;
					}
					else
						this._RemoteDevicePDOPage.TryOpenPDOProperties(pdo);
				}

				return _RemoteDevicePDOPage;
			}
			else
				return null; // unknown pos
		}

        /// <summary>
        /// Passes the frame on to each page that already exists; pages that do not exist yet get it
        /// during Reload.
        /// </summary>
        public override IConnectorEditorFrame ConnectorEditorFrame
        {
            get
            {
                return base.ConnectorEditorFrame;
            }
            set
            {
                base.ConnectorEditorFrame = value;
                if (_RemoteDevicepage != null)
                    _RemoteDevicepage.ConnectorEditorFrame = value;
				if (_RemoteDevicesdopage != null)
                    _RemoteDevicesdopage.ConnectorEditorFrame = value;
				if (_RemoteDevicePDOPage != null)
					_RemoteDevicePDOPage.ConnectorEditorFrame = value;
            }
        }

        /// <summary>
        /// Saves in the order device page, SDO page, PDO page. All three must exist, so Reload has
        /// to have run first.
        /// </summary>
        public override void Save(bool bCommit)
        {
            _RemoteDevicepage.Save(bCommit);
            _RemoteDevicesdopage.Save(bCommit);
			_RemoteDevicePDOPage.Save(bCommit);
        }

        /// <summary>
        /// Needs the frame to be set, and the device must implement IObject, or the cast throws.
        /// The EDS helper is replaced on each reload so it follows the device's current MetaObject.
        /// </summary>
        public override void Reload()
        {
			IDeviceObject device = ConnectorEditorFrame.GetAssociatedDeviceObject(false);
			_edshelper = new EDSFileHelper(((IObject)device).MetaObject);

			//get the device configuration architecture from device device description file CAA
			SupportedStackFeatures = new StackFeatures(device);

			// we need a fresh instance
			_RemoteDevicepage = new RemoteDeviceEditorPage();
			// Each page gets the frame, ConnectorId and Editor before its own Reload, and each
			// page is reloaded before the next one is created.
			_RemoteDevicepage.ConnectorEditorFrame = this.ConnectorEditorFrame;
			_RemoteDevicepage.ConnectorId = this.ConnectorId;
			_RemoteDevicepage.Editor = this;
			
			_RemoteDevicepage.Reload();

            _RemoteDevicesdopage = new RemoteDeviceSDOPage();
			_RemoteDevicesdopage.ConnectorEditorFrame = this.ConnectorEditorFrame;
			_RemoteDevicesdopage.ConnectorId = this.ConnectorId;
            _RemoteDevicesdopage.Editor = this;
            _RemoteDevicesdopage.Reload();

			_RemoteDevicePDOPage = new RemoteDevicePDOPage();
			_RemoteDevicePDOPage.ConnectorEditorFrame = this.ConnectorEditorFrame;
			_RemoteDevicePDOPage.ConnectorId = this.ConnectorId;
			_RemoteDevicePDOPage.Editor = this;
			_RemoteDevicePDOPage.Reload();
        }

		/// <summary>
		/// Indicates what all features supported by a CANopen Stack (or device) .
		/// </summary>
		public StackFeatures SupportedStackFeatures { get; private set; }

		/// <summary>
		/// Set by the Pages getter from the stored expert setting, and also writable from outside.
		/// </summary>
		public bool ExpertPDOSettings { get; set; }

		/// <summary>
		/// Created on first use when it is read before Reload; Reload later replaces it with a new
		/// instance.
		/// </summary>
		public EDSFileHelper EDSHelper 
		{
			get
			{
				if (this._edshelper == null)
				{
					this._edshelper = new EDSFileHelper(((IObject)this.ConnectorEditorFrame.GetAssociatedDeviceObject(false)).MetaObject);
				}
				return this._edshelper;
			}
		}
		/// <summary>
		/// Calls CreateObjectDirectory on every read, so callers that need the same dictionary more
		/// than once should keep the returned instance.
		/// </summary>
		public ObjectDictionary OD
		{
			get
			{
				return (this.EDSHelper != null) ? this.EDSHelper.CreateObjectDirectory() : null;
			}
		}

		#region IDisposable Members
		/// <summary>
		/// The pages and the EDS helper are not released here.
		/// </summary>
		public void Dispose()
		{
			// do nothing
		}
		#endregion

    }
}
