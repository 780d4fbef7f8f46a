/*
 * Holds the fixed IDs and names that the PDO helper in IoRangeParamHelper uses to build a CAN
 * device's parameter set. The numeric fields are parameter IDs: receive and transmit PDO counts,
 * base IDs for PDO communication and mapping entries, and the spacing between PDOs and between
 * mapping entries. The string fields name structured types and their members, which the helper
 * uses to reach sub-elements by name. All of them are static readonly fields and are read at run
 * time.
 */
using System;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.OldImplementation
{
	/// <summary>
	/// Summary description for CANConstantsOld.
	/// </summary>
	public static class CANConstantsOld
	{
		/// <summary>
		/// Only this ID is an int; the other numeric IDs are uint.
		/// </summary>
		public static readonly int    CAN_LOCALDEVICE_MODULETYPE					= 0x00000011; // 17
		public static readonly uint   CAN_DEVICE_NODEID							= 1;
		public static readonly uint   CAN_DEVICE_VENDORDNAME						= 20;
		public static readonly uint   CAN_DEVICE_PRODUCTNAME						= 21;
		public static readonly uint   CAN_DEVICE_NUMBER_IO_RANGES					= 22;
		public static readonly uint   CAN_DEVICE_NUMBER_PARAMRANGES				= 23;
		public static readonly uint   CAN_DEVICE_UPDATEIOWHILEINSTOP				= 24;
		public static readonly uint   CAN_DEVICE_ALLPDOSENABLED					= 27;
		public static readonly uint   CAN_DEVICE_VENDORDID						= 0x11018010; // 285310992
		public static readonly uint   CAN_DEVICE_PRODUCTNUMBER						= 0x11018020; // 285311008
		public static readonly uint   CAN_DEVICE_REVISIONNUMBER					= 0x11018030; // 285311024
		public static readonly uint   CAN_DEVICE_IORANGESTARTID					= 0x30000000; // 805306368
		public static readonly uint   CAN_DEVICE_PARAMRANGESTARTID				= 0x30010000; // 805371904
		public static readonly string STRUCT_IORANGE								= "Struct_IoRange";
		public static readonly string STRUCT_IORANGE_RANGENAME						= "RangeName";
		public static readonly string STRUCT_IORANGE_DATATYPE						= "DataType";
		public static readonly string STRUCT_IORANGE_COUNT						= "Count";
		public static readonly string STRUCT_IORANGE_FORCENEWPDO					= "ForceNewPDO";
		public static readonly string STRUCT_IORANGE_IOTYPE						= "IoType";
		public static readonly string STRUCT_PARAMETERRANGE						= "Struct_ParameterRange";
		public static readonly string STRUCT_PARAMETERRANGE_RANGENAME					= "RangeName";
		public static readonly string STRUCT_PARAMETERRANGE_DATATYPE					= "DataType";
		public static readonly string STRUCT_PARAMETERRANGE_COUNT					= "Count";
		public static readonly string STRUCT_PARAMETERRANGE_ACCESSTYPE				= "AccessType";
		/// <summary>
		/// SaveToConfig uses this as the parameter ID of the NrOfRXPDO entry, not as a limit, and
		/// stores the actual list count in that parameter.
		/// </summary>
		public static readonly uint   CAN_PDORECEIVE_NUMBER_SUPPORTED				= 4;
		/// <summary>
		/// Base ID of receive PDO communication entries: PDO slot n gets its Settings struct at
		/// base + n*4096 and its generic COB-ID string at that ID + 1, for example slot 3 at
		/// 0x01403000.
		/// </summary>
		public static readonly uint   CAN_PDORECEIVE_START_ADDRESS					= 0x01400000; // 20971520
		public static readonly uint   CAN_PDORECEIVE_MAPPING_START_ADDRESS				= 0x11600010; // 291504144
		/// <summary>
		/// Spacing between mapping entries of one PDO; the helper applies this and the per-PDO
		/// stride to transmit addresses as well. Example: receive slot 1, entry 2 is 0x11600010 +
		/// 1*4096 + 2*16 = 0x11601030.
		/// </summary>
		public static readonly uint   CAN_PDORECEIVE_MAPPING_INCREMENT_PER_PARAM			= 16;
		public static readonly uint   CAN_PDORECEIVE_MAPPING_INCREMENT_PER_PDO			= 4096;
		/// <summary>
		/// Like the receive count, this is used as the parameter ID of the NrOfTXPDO entry.
		/// </summary>
		public static readonly uint   CAN_PDOTRANSMIT_NUMBER_SUPPORTED				= 5;
		public static readonly uint   CAN_PDOTRANSMIT_START_ADDRESS					= 0x01800000; // 25165824
		public static readonly uint   CAN_PDOTRANSMIT_MAPPING_START_ADDRESS				= 0x11A00010; // 295698448
		public static readonly uint   CAN_CONFIG_VERSION							= 0x70001000; // 1879052288
		public static readonly string CAN_NAME_GENERIC_COBID						= "Generic COBID";
		public static readonly string CAN_NAME_SETTINGS							= "Settings";
		/// <summary>
		/// SaveToConfig prefixes this with "localTypes:" for each PDO's Settings parameter; the
		/// COBID, TransmissionType, InhibitTime and EventTimer names below address its
		/// sub-elements.
		/// </summary>
		public static readonly string CAN_STRUCT_PDO_COMMUNICATION_PARAMETER			= "Struct_PDOCommunicationParameter";
		/// <summary>
		/// Type of each per-entry mapping struct; its Index, SubIndex and ObjectLength sub-elements
		/// are filled from the PDOMapping data.
		/// </summary>
		public static readonly string CAN_STRUCT_PDO_MAPPING					= "Struct_PDOMappingEntry";
		public static readonly string CAN_PARAMETER_PDO_COBID					= "COBID";
		public static readonly string CAN_PARAMETER_PDO_TRANSMISSIONTYPE				= "TransmissionType";
		public static readonly string CAN_PARAMETER_PDO_INHIBITTIME					= "InhibitTime";
		public static readonly string CAN_PARAMETER_PDO_EVENTTIME					= "EventTimer";
		public static readonly string CAN_PARAMETER_PDO_MAPPING_INDEX					= "Index";
		public static readonly string CAN_PARAMETER_PDO_MAPPING_SUBINDEX				= "SubIndex";
		public static readonly string CAN_PARAMETER_PDO_MAPPING_OBJECTLENGTH				= "ObjectLength";
	}
}
