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

	/// <summary>
	/// A IEC104 settings binding for a driver connection.
	/// </summary>
	[TypeGuid("{DF59747F-61C5-4CD1-B982-9B60F5FB8DCB}")]
	[DeviceBind(Pelrito.IEC104_SERVER_DEVICE_ID, Pelrito.IEC104_SERVER_DEVICE_VERSION)]
	[ConnectorBind(Pelrito.IEC104_SERVER_CONNECTOR)]
	[DeviceExportable("Iec104ServerClient")]
	public sealed class ClientConnectedSettingsBinding : IIec104DataLinkBinding, IListenVerifier
	{
		#region IDeviceBinding implementation

		public IMetaObject MetaObject { get; private set; }

		/// <summary>
		/// GetListenPorts reports this port under the same position id.
		/// </summary>
		[ParameterBind((long) Iec104Const.PortNumber)]
		[PositionId((long) Iec104Const.PortNumber)]
		[Exportable]
		public int PortNumber { get; set; }

		[ParameterBind((long) Iec104Const.IPAddress)]
		[PositionId((long) Iec104Const.IPAddress)]
		[IPAddressVerifier((long)Iec104Const.IPAddress)]
		[IPAddressAccessProvider]
		[Exportable]
		public string IPAddress { get; set; }

		[ParameterBind((long) Iec104Const.CommonAddressASDU)]
		[PositionId((long) Iec104Const.CommonAddressASDU)]
		[Exportable]
		public int CommonAddressASDU { get; set; }

		[ParameterBind((long) Iec104Const.TimeOutT1)]
		[PositionId((long) Iec104Const.TimeOutT1)]
		[LinkLayerTimeOutsVerifier((long)Iec104Const.TimeOutT1)]
		[Exportable]
		public int TimeOutT1 { get; set; }

		[ParameterBind((long) Iec104Const.TimeOutT2)]
		[PositionId((long) Iec104Const.TimeOutT2)]
		[Exportable]
		public int TimeOutT2 { get; set; }

		[ParameterBind((long) Iec104Const.TimeOutT3)]
		[PositionId((long) Iec104Const.TimeOutT3)]
		[LinkLayerTimeOutsVerifier((long)Iec104Const.TimeOutT3)]
		[Exportable]
		public int TimeOutT3 { get; set; }

		[ParameterBind((long) Iec104Const.ParameterK)]
		[PositionId((long) Iec104Const.ParameterK)]
		[Exportable]
		public int ParameterK { get; set; }

		[ParameterBind((long) Iec104Const.ParameterW)]
		[PositionId((long) Iec104Const.ParameterW)]
		[Exportable]
		public int ParameterW { get; set; }

		/// <summary>
		/// The Sending range is shared by every parameter from here to
		/// TransmissionModeAnalogInputEvents; the link settings above carry no range.
		/// </summary>
		[ParameterBind((long) Iec104Const.EnableTimeSynchronization, (int)Iec104ParameterRange.Sending)]
		[PositionId((long) Iec104Const.EnableTimeSynchronization)]
		[Exportable]
		public bool EnableTimeSynchronization { get; set; }

		[ParameterBind((long) Iec104Const.UseLocalTime, (int)Iec104ParameterRange.Sending, IgnoreWhenNonExistent = true)]
		[PositionId((long) Iec104Const.UseLocalTime)]
		[Exportable]
		public bool UseLocalTime { get; set; }

		[ParameterBind((long) Iec104Const.TimeSyncCmdReceivedInLocalTime, (int)Iec104ParameterRange.Sending, IgnoreWhenNonExistent = true)]
		[PositionId((long) Iec104Const.TimeSyncCmdReceivedInLocalTime)]
		[Exportable]
		public bool TimeSyncCmdReceivedInLocalTime { get; set; }

		[ParameterBind((long) Iec104Const.EnableEvents, (int)Iec104ParameterRange.Sending)]
		[PositionId((long) Iec104Const.EnableEvents)]
		[Exportable]
		public bool EnableEvents { get; set; }

		[ParameterBind((long) Iec104Const.MaximumTimeBetweenSelectAndOperate, (int)Iec104ParameterRange.Sending)]
		[PositionId((long) Iec104Const.MaximumTimeBetweenSelectAndOperate)]
		[Exportable]
		public long MaximumTimeBetweenSelectAndOperate { get; set; }

		[ParameterBind((long) Iec104Const.MaximumTimeToCompleteACommandExecution, (int)Iec104ParameterRange.Sending)]
		[PositionId((long) Iec104Const.MaximumTimeToCompleteACommandExecution)]
		[IgnoreProperty(typeof(IIgnoreMaximumTimeProvider), true)]
		[Exportable]
		public long MaximumTimeToCompleteACommandExecution { get; set; }

		[ParameterBind((long) Iec104Const.TransmissionMode, (int)Iec104ParameterRange.Sending)]
		[PositionId((long) Iec104Const.TransmissionMode)]
		[Exportable]
		public Iec104TransmissionMode TransmissionMode { get; set; }

		[ParameterBind((long) Iec104Const.TransmissionModeAnalogInputEvents, (int)Iec104ParameterRange.Sending)]
		[PositionId((long) Iec104Const.TransmissionModeAnalogInputEvents)]
		[Exportable]
		public Iec104TransmissionModeAnalogInputEvents TransmissionModeAnalogInputEvents { get; set; }

		#endregion


		#region IDeviceBinding Members

		public void SetDeviceBinding(IMetaObject metaObject)
		{
			MetaObject = metaObject;
		}

		#endregion


		#region IListenVerifier Members

		/// <summary>
		/// Yields at most one entry: the TCP port, and only when the server binding found under the
		/// parent object uses the Port connection mode. No server binding, or another mode, yields
		/// nothing. The body runs only when the result is enumerated, and needs SetDeviceBinding to
		/// have set MetaObject first.
		/// </summary>
		public IEnumerable<ListenDescription> GetListenPorts()
		{
			IDeviceAdapter adapter = AP.Deps.DeviceAdapterFactory.Create();
			adapter.AddDeviceBindType(typeof(Iec104ServerBinding));
			// Only the first loaded device is considered; any further ones are ignored.
			Iec104ServerBinding serverBinding =
				adapter.LoadDevices(MetaObject.ProjectHandle, MetaObject.ParentObjectGuid, false)
					.Cast<Iec104ServerBinding>()
					.FirstOrDefault();

			if (serverBinding != null && serverBinding.ConnectionMode == Iec104ConnectionMode.Port)
				yield return new ListenDescription
				             	{
				             		Protocol = "TCP",
				             		Port = PortNumber,
				             		PositionId = (long) Iec104Const.PortNumber
				             	};
		}

		#endregion
	}
}
