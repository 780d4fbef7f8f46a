using System;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice
{
	/// <summary>
	/// Constant definitions for CAN
	/// </summary>
	public static class CANConstants
	{
		/// <summary>
		/// CANBus show logger mask
		/// </summary>
		internal const long CANBUS_SHOW_LOGGER = (long)0x1002;
		/// <summary>
		/// Additional CANBus show logger mask
		/// </summary>
		internal const long CANDEVICE_SHOW_LOGGER = (long)0x1B;
		/// <summary>
		/// Define unique Logger ID for CANopen Slave Stack
		/// </summary>
		internal const uint CANOPEN_SLAVE_STACK_LOGGER_ID = 0x1022;
		/// <summary>
		/// Define unique Logger ID for CANopen Master
		/// </summary>
		internal const uint CANBUS_LOGGER_ID = 0x101F;

		/// <summary>
		/// Type ID for CAN Bus (used for filtering the connectors)
		/// </summary>
		public static readonly int CAN_TYPE = 15;
		/// <summary>
		/// Module type of the local CAN device; IsCANOpenDevice and IsCANDeviceConnector compare
		/// against this value, so changing it changes which devices and connectors are recognised.
		/// </summary>
		public static readonly int CAN_LOCALDEVICE_MODULETYPE = 17;
		/// <summary>
		/// Module types for remote and safe remote CAN devices, kept alongside CAN_TYPE so the type
		/// IDs stay together.
		/// </summary>
		public static readonly int CAN_REMOTE_DEVICE = 18;
		public static readonly int CAN_SAFE_REMOTE_DEVICE = 21;

		/// <summary>
		/// ParameterID for uint32 CAN Node ID 
		/// </summary>
		public static readonly uint CAN_DEVICE_NODEID = 0x01;
		/// <summary>
		/// Parameter ID for uint32 Configurator Mask Options
		/// </summary>
		public static readonly uint CAN_DEVICE_CONFIGURATOROPTIONS = 0x02;
		/// <summary>
		/// ParameterID for utf8 vendor name, used for EDS 
		/// </summary>
		public static readonly uint CAN_DEVICE_VENDORDNAME = 0x14; // 20
		/// <summary>
		/// ParameterID for utf8 product name, used for EDS 
		/// </summary>
		public static readonly uint CAN_DEVICE_PRODUCTNAME = 0x15; // 21
		/// <summary>
		/// ParameterID for boolean configuring to update IO whilein STOPState 
		/// </summary>
		public static readonly uint CAN_DEVICE_UPDATEIOWHILEINSTOP = 0x18; // 24
		/// <summary>
		/// ParameterID for object array configuring od object numbers
		/// </summary>
		public static readonly uint CAN_DEVICE_OD_NUMBER_OBJECTS = 0x100;
		/// <summary>
		/// ParameterID for object array configuring od objects
		/// </summary>
		public static readonly uint CAN_DEVICE_OD_OBJECT_ARRAY = 0x101;
		/// <summary>
		/// Function block variant of the object array; the parameter IDs from 0x100 to 0x108 run
		/// one after another and must stay distinct.
		/// </summary>
		public static readonly uint CAN_DEVICE_OD_OBJECT_FB_ARRAY = 0x102;
		/// <summary>
		/// ParameterID for subobject array configuring od objects
		/// </summary>
		public static readonly uint CAN_DEVICE_OD_SUBOBJECT_ARRAY = 0x103;
		/// <summary>
		/// Function block variant of the subobject array, one above CAN_DEVICE_OD_SUBOBJECT_ARRAY.
		/// </summary>
		public static readonly uint CAN_DEVICE_OD_SUBOBJECT_FB_ARRAY = 0x104;
		/// <summary>
		/// Offline information arrays for objects (0x105) and subobjects (0x106).
		/// </summary>
		public static readonly uint CAN_DEVICE_OD_OBJECT_OFFLINEINFO_ARRAY = 0x105;
		public static readonly uint CAN_DEVICE_OD_SUBOBJECT_OFFLINEINFO_ARRAY = 0x106;
		/// <summary>
		/// Object data (0x107) and default data (0x108) arrays holding LWORD values.
		/// </summary>
		public static readonly uint CAN_DEVICE_OD_LWORDOBJECTDATA_ARRAY = 0x107;
		public static readonly uint CAN_DEVICE_OD_LWORDOBJECTDEFAULTDATA_ARRAY = 0x108;
		/// <summary>
		/// ParameterID for RPDOContext array (additional configuration for a receive pdo)
		/// </summary>
		public static readonly uint CAN_DEVICE_RPDO_CTX_ARRAY = 0x10A;
		/// <summary>
		/// ParameterID for TPDOContext array (additional configuration for a transmit pdo)
		/// </summary>
		public static readonly uint CAN_DEVICE_TPDO_CTX_ARRAY = 0x10B;
		/// <summary>
		/// ParameterId for HeartBeatCheckContext array - additional configuration for heartbeat check (consume)
		/// </summary>
		public static readonly uint CAN_DEVICE_HEARTBEATCONSUMING_CTX_ARRAY = 0x10C;

		/// <summary>
		/// Start ID of dynamic created input channels
		/// </summary>
		public static readonly uint CAN_DEVICE_INPUTIORANGESTARTID = 0x30000000;
		/// <summary>
		/// Start ID of dynamic created output channels
		/// </summary>
		public static readonly uint CAN_DEVICE_OUTPUTIORANGESTARTID = 0x30008000;
		/// <summary>
		/// Start ID of device dynamic read parameter variables
		/// </summary>
		public static readonly uint CAN_DEVICE_READPARAMRANGESTARTID = 0x30010000;
		/// <summary>
		/// Start ID of device dynamic write parameter variables
		/// </summary>
		public static readonly uint CAN_DEVICE_WRITEPARAMRANGESTARTID = 0x30018000;
		/// <summary>
		/// Last write parameter ID
		/// </summary>
		public static readonly uint CAN_DEVICE_LASTWRITEPARAMRANGEID = CAN_DEVICE_WRITEPARAMRANGESTARTID + 0x7FFF;
		/// <summary>
		/// ID of used connector version (change evoke connector update, if using other connector implementation)
		/// </summary>
		public static readonly uint CAN_CONFIG_VERSION = 0x70001000;

        /// <summary>
        /// Upper limits for the number of PDOs and SRDOs.
        /// </summary>
        public static readonly uint MAXPDOCOUNT = 512;
        public static readonly uint MAXSRDOCOUNT = 64;
	}
}
