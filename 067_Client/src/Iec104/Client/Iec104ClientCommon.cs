using System.Collections.Generic;
using System.Linq;

using Iec104.Common;

namespace Iec104.Client
{
	/// <summary>
	/// Common identification data for the IEC 104 device.
	/// </summary>
	public static class Iec104ClientCommon
	{
		/// <summary>
		/// Local communicator (device 160E) help file location and name.
		/// </summary>
		public const string HelpFile = "Veltebex.Hadron.Iec104.Client.chm";

		/// <summary>
		/// Device ID.
		/// </summary>
		public const string DeviceId = "160E 1042";

		/// <summary>
		/// Indicates the master connector interface name.
		/// </summary>
		public const string ConnectorInterfaceName = "Nexto.IEC104_CLIENT";

		/// <summary>
		/// Indicates the controlled station connector interface name.
		/// </summary>
		public const string ControlledStationConnectorInterfaceName = "Nexto.IEC104_CONTROLLED_STATION";

		/// <summary>
		/// All IEC 104 types used by the device, except types 13 and 14.
		/// </summary>
		public static IReadOnlyList<int> AllClientTypes { get; } = Iec104Types.AllTypes.Except(new[] { 14, 13 }).ToArray();

		/// <summary>
		/// Indicates the Module ID of the controlled station.
		/// </summary>
		public const string ControlledStationModuleId = "0";

		/// <summary>
		/// Indicates the Module ID of the sector.
		/// </summary>
		public const string SectorModuleId = "1";

		/// <summary>
		/// Indicates the Controlled Station Port Number module parameter Id.
		/// </summary>
		public const long ControlledStationPortNumberParameterId = 0;

		/// <summary>
		/// Indicates the Controlled Station IP Address module parameter Id.
		/// </summary>
		public const long ControlledStationIPAddressParameterId = 1;

		/// <summary>
		/// Indicates the Controlled Station Time-out t1 module parameter Id.
		/// </summary>
		public const long ControlledStationTimeOutT1ParameterId = 2;

		/// <summary>
		/// Indicates the Controlled Station Time-out t2 module parameter Id.
		/// </summary>
		public const long ControlledStationTimeOutT2ParameterId = 3;

		/// <summary>
		/// Indicates the Controlled Station Time-out t3 module parameter Id.
		/// </summary>
		public const long ControlledStationTimeOutT3ParameterId = 4;

		/// <summary>
		/// Indicates the Controlled Station k module parameter Id.
		/// </summary>
		public const long ControlledStationKParameterId = 5;

		/// <summary>
		/// Indicates the Connected Client w module parameter Id.
		/// </summary>
		public const long ConnectedClientWParameterId = 6;

		/// <summary>
		/// Indicates the Sector Mappings parameter list header Id.
		/// </summary>
		public const long SectorMappingsParameterListHeaderId = 10000;

		/// <summary>
		/// Indicates the Sector Mappings first parameter Id.
		/// </summary>
		public const long SectorMappingsFirstParameterId = 10002;

		/// <summary>
		/// Indicates the Sector Common Address of ASDU parameter Id.
		/// </summary>
		public const long SectorCommonAddressAsduParameterId = 10;

		/// <summary>
		/// Indicates the Sector General Interrogation Period parameter Id.
		/// </summary>
		public const long SectorGeneralInterrogationPeriodParameterId = 100;

		/// <summary>
		/// Indicates the Sector Counter Interrogation parameter Id.
		/// </summary>
		public const long SectorCounterInterrogationParameterId = 101;

		/// <summary>
		/// Indicates the Sector Command Response Time-out parameter Id.
		/// </summary>
		public const long SectorCommandResponseTimeOutParameterId = 102;

		/// <summary>
		/// Indicates the Sector Communication Loss Events parameter Id.
		/// </summary>
		public const long SectorEnableCommunicationLossEvents = 103;

		/// <summary>
		/// Indicates the data link layer diagnostic group ID.
		/// </summary>
		public const int DataLinkLayerGroupId = 0;

		/// <summary>
		/// Indicates the application layer diagnostic group ID.
		/// </summary>
		public const int ApplicationLayerGroupId = 1;
	}
}
