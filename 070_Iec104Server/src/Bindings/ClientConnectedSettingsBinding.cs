/*
 * Holds the link-layer and application-layer settings of one client connection to the IEC 104
 * server, each property bound to a device parameter by id and group. Port, IP address, ASDU common
 * address, timeouts T1 to T3, K and W use DataLinkLayerGroupId. Time sync, events, command timing
 * and transmission modes use ApplicationLayerGroupId. SetDeviceBinding stores the meta object,
 * which GetListenPorts then needs in order to find the parent server binding and decide whether
 * this connection's port is reported.
 */
namespace Iec104.Server.Bindings
{
	using System.Collections.Generic;
	using System.Linq;

	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Core.Objects;
	using DeviceBinding;
	using PELTELOR.ElreVia.Devices;
	using Iec104.Common;
	using Iec104.Common.Verifiers;
	using ImportExport.Attributes;
	using Protocols.Verifiers;
	using Iec104.Server.Bindings.Verifiers;
	using DeviceBinding.AccessProviders;
	using AP = Iec104.Server.AP;

	/// <summary>
	/// A IEC104 settings binding for a driver connection.
	/// </summary>
	[TypeGuid("{DF59747F-61C5-4CD1-B982-9B60F5FB8DCB}")]
	[DeviceBind(Iec104ServerCommon.DeviceId, Iec104ServerCommon.ConnectedClientModuleId)]
	[ConnectorBind(Iec104ServerCommon.ConnectorInterfaceName)]
	[DeviceExportable("Iec104ServerClient")]
	public sealed class ClientConnectedSettingsBinding : IIec104DataLinkBinding, IListenVerifier
	{
		#region IDeviceBinding implementation

		public IMetaObject MetaObject { get; private set; }

		/// <summary>
		/// Reported by GetListenPorts only when the parent server binding uses the Port connection
		/// mode.
		/// </summary>
		[ParameterBind(Iec104ServerCommon.ConnectedClientPortNumberParameterId, Iec104ServerCommon.DataLinkLayerGroupId)]
		[PositionId(Iec104ServerCommon.ConnectedClientPortNumberParameterId)]
		[Exportable]
		public int PortNumber { get; set; }

		[ParameterBind(Iec104ServerCommon.ConnectedClientIPAddressParameterId, Iec104ServerCommon.DataLinkLayerGroupId)]
		[PositionId(Iec104ServerCommon.ConnectedClientIPAddressParameterId)]
		[IPAddressVerifier(Iec104ServerCommon.ConnectedClientIPAddressParameterId)]
		[IPAddressAccessProvider]
		[Exportable]
		public string IPAddress { get; set; }

		[ParameterBind(Iec104ServerCommon.ConnectedClientCommonAddressAsduParameterId, Iec104ServerCommon.DataLinkLayerGroupId)]
		[PositionId(Iec104ServerCommon.ConnectedClientCommonAddressAsduParameterId)]
		[Exportable]
		public int CommonAddressASDU { get; set; }

		/// <summary>
		/// T1 and T3 carry LinkLayerTimeOutsVerifier, each keyed by its own parameter id; T2 has no
		/// verifier here.
		/// </summary>
		[ParameterBind(Iec104ServerCommon.ConnectedClientTimeOutSendApduParameterId, Iec104ServerCommon.DataLinkLayerGroupId)]
		[PositionId(Iec104ServerCommon.ConnectedClientTimeOutSendApduParameterId)]
		[LinkLayerTimeOutsVerifier(Iec104ServerCommon.ConnectedClientTimeOutSendApduParameterId)]
		[Exportable]
		public int TimeOutT1 { get; set; }

		[ParameterBind(Iec104ServerCommon.ConnectedClientTimeOutAcknowledgeParameterId, Iec104ServerCommon.DataLinkLayerGroupId)]
		[PositionId(Iec104ServerCommon.ConnectedClientTimeOutAcknowledgeParameterId)]
		[Exportable]
		public int TimeOutT2 { get; set; }

		[ParameterBind(Iec104ServerCommon.ConnectedClientTimeOutSendTestFrameParameterId, Iec104ServerCommon.DataLinkLayerGroupId)]
		[PositionId(Iec104ServerCommon.ConnectedClientTimeOutSendTestFrameParameterId)]
		[LinkLayerTimeOutsVerifier(Iec104ServerCommon.ConnectedClientTimeOutSendTestFrameParameterId)]
		[Exportable]
		public int TimeOutT3 { get; set; }

		[ParameterBind(Iec104ServerCommon.ConnectedClientMaximumDifferenceParameterId, Iec104ServerCommon.DataLinkLayerGroupId)]
		[PositionId(Iec104ServerCommon.ConnectedClientMaximumDifferenceParameterId)]
		[Exportable]
		public int ParameterK { get; set; }

		[ParameterBind(Iec104ServerCommon.ConnectedClientLatestAcknowledgeParameterId, Iec104ServerCommon.DataLinkLayerGroupId)]
		[PositionId(Iec104ServerCommon.ConnectedClientLatestAcknowledgeParameterId)]
		[Exportable]
		public int ParameterW { get; set; }

		[ParameterBind(Iec104ServerCommon.ConnectedClientEnableTimeSynchronizationParameterId, Iec104ServerCommon.ApplicationLayerGroupId)]
		[PositionId(Iec104ServerCommon.ConnectedClientEnableTimeSynchronizationParameterId)]
		[Exportable]
		public bool EnableTimeSynchronization { get; set; }

		/// <summary>
		/// This setting and the next one set IgnoreWhenNonExistent on their parameter binding,
		/// unlike the other settings.
		/// </summary>
		[ParameterBind(Iec104ServerCommon.ConnectedClientUseLocalTimeParameterId, Iec104ServerCommon.ApplicationLayerGroupId, IgnoreWhenNonExistent = true)]
		[PositionId(Iec104ServerCommon.ConnectedClientUseLocalTimeParameterId)]
		[Exportable]
		public bool UseLocalTime { get; set; }

		[ParameterBind(Iec104ServerCommon.ConnectedClientTimeSyncCmdRecLocalTimeParameterId, Iec104ServerCommon.ApplicationLayerGroupId, IgnoreWhenNonExistent = true)]
		[PositionId(Iec104ServerCommon.ConnectedClientTimeSyncCmdRecLocalTimeParameterId)]
		[Exportable]
		public bool TimeSyncCmdReceivedInLocalTime { get; set; }

		[ParameterBind(Iec104ServerCommon.ConnectedClientEnableEventsParameterId, Iec104ServerCommon.ApplicationLayerGroupId)]
		[PositionId(Iec104ServerCommon.ConnectedClientEnableEventsParameterId)]
		[Exportable]
		public bool EnableEvents { get; set; }

		/// <summary>
		/// Held as long, like the command timeout below.
		/// </summary>
		[ParameterBind(Iec104ServerCommon.ConnectedClientSelectOperateTimeOutParameterId, Iec104ServerCommon.ApplicationLayerGroupId)]
		[PositionId(Iec104ServerCommon.ConnectedClientSelectOperateTimeOutParameterId)]
		[Exportable]
		public long MaximumTimeBetweenSelectAndOperate { get; set; }

		/// <summary>
		/// The only setting here with an IgnoreProperty attribute, tied to
		/// IIgnoreMaximumTimeProvider.
		/// </summary>
		[ParameterBind(Iec104ServerCommon.ConnectedClientCommandTimeOutParameterId, Iec104ServerCommon.ApplicationLayerGroupId)]
		[PositionId(Iec104ServerCommon.ConnectedClientCommandTimeOutParameterId)]
		[IgnoreProperty(typeof(IIgnoreMaximumTimeProvider), true)]
		[Exportable]
		public long MaximumTimeToCompleteACommandExecution { get; set; }

		[ParameterBind(Iec104ServerCommon.ConnectedClientTransmissionModeParameterId, Iec104ServerCommon.ApplicationLayerGroupId)]
		[PositionId(Iec104ServerCommon.ConnectedClientTransmissionModeParameterId)]
		[Exportable]
		public Iec104TransmissionMode TransmissionMode { get; set; }

		[ParameterBind(Iec104ServerCommon.ConnectedClientTransmissionModeAnalogInputEventsParameterId, Iec104ServerCommon.ApplicationLayerGroupId)]
		[PositionId(Iec104ServerCommon.ConnectedClientTransmissionModeAnalogInputEventsParameterId)]
		[Exportable]
		public Iec104TransmissionModeAnalogInputEvents TransmissionModeAnalogInputEvents { get; set; }

		#endregion


		#region IDeviceBinding Members

		public void SetDeviceBinding(IMetaObject metaObject)
		{
			// Only stores the meta object; GetListenPorts later reads its ProjectHandle and
			// ParentObjectGuid.
			MetaObject = metaObject;
		}

		#endregion


		#region IListenVerifier Members

		/// <summary>
		/// Iterator: nothing runs until the sequence is enumerated, and MetaObject must be set by
		/// then or reading ProjectHandle throws NullReferenceException. Yields at most one
		/// description.
		/// </summary>
		public IEnumerable<ListenDescription> GetListenPorts()
		{
			IDeviceAdapter adapter = AP.Deps.DeviceAdapterFactory.Create();
			// A fresh adapter is told about Iec104ServerBinding so that the devices under the
			// parent load as that type.
			adapter.AddDeviceBindType(typeof(Iec104ServerBinding));
			// Keeps only the first device loaded under this object's parent; Cast is lazy, so only
			// that first device is cast, and InvalidCastException follows if it is not an
			// Iec104ServerBinding. An empty result gives null.
			Iec104ServerBinding serverBinding =
				adapter.LoadDevices(MetaObject.ProjectHandle, MetaObject.ParentObjectGuid, false)
					.Cast<Iec104ServerBinding>()
					.FirstOrDefault();

			// A missing server binding, or any mode other than Port, yields an empty sequence;
			// otherwise one TCP entry with PortNumber, whose PositionId is the same id as on
			// PortNumber's own PositionId attribute.
			if (serverBinding != null && serverBinding.ConnectionMode == Iec104ConnectionMode.Port)
				yield return new ListenDescription
				             	{
				             		Protocol = "TCP",
				             		Port = PortNumber,
				             		PositionId = Iec104ServerCommon.ConnectedClientPortNumberParameterId
				             	};
		}

		#endregion
	}
}
