/*
 * Binds one DNP3 outstation below the client: its connection, link confirmation and polling
 * parameters, each tied to a numbered device parameter through ParameterBind and PositionId.
 * Through IAllowVerifier it skips some checks depending on other state. The IP address and TCP
 * port are not verified when the parent object is a terminal. The confirmation timeout and retry
 * count are not verified when the confirmation mode is Never. The class-level OverlapIndexVerifier
 * names OutstationMappingBinding.DnpIndex, which ties this device to the index ranges of its
 * mapping rows.
 */
using System;
using System.Linq;
using DeviceBinding;
using ImportExport.Attributes;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using DeviceBinding.Mappings;
using DeviceBinding.Mappings.Verifiers;
using CodeBase.Verifiers;
using DeviceBinding.AccessProviders;

namespace Dnp3.Client.Bindings
{
	[TypeGuid("{E795BC0A-DBB6-402B-83BF-7B713629DB2D}")]
	[DeviceBind("1026 8002", "0")]
	[ConnectorBind("Pelrito.DNP3_CLIENT", PELTELOR.ElreVia.DeviceObject.ConnectorRole.Child)]
	[DeviceExportable("DnpClientOutstation")]
	[OverlapIndexVerifier(typeof(OutstationMappingBinding), nameof(OutstationMappingBinding.DnpIndex))]
	public sealed class OutstationBinding : IDeviceBinding, IAllowVerifier
	{
		public IMetaObject MetaObject { get; private set; }

		[ParameterBind(1L, 0)]
		[PositionId(1L)]
		[Exportable]
		public Int32 AddressOutstation { get; set; }

		[ParameterBind(2L, 0)]
		[PositionId(2L)]
		[IPAddressVerifier(2L)]
		[IPAddressAccessProvider]
		[Exportable]
		public string IPAddress { get; set; }

		[ParameterBind(3L, 0)]
		[PositionId(3L)]
		[Exportable]
		public Int32 TcpPort { get; set; }

		[ParameterBind(5L, 0)]
		[PositionId(5L)]
		[Exportable]
		public Int64 KeepAlive { get; set; }

		[ParameterBind(6L, 0)]
		[PositionId(6L)]
		[Exportable]
		public Dnp3ConfirmationMode SendsConfirmedUserDataFrames { get; set; }

		[ParameterBind(7L, 0)]
		[PositionId(7L)]
		[Exportable]
		public Int64 ConfirmationTimeout { get; set; }
		[ParameterBind(9L, 0)]
		[PositionId(9L)]
		[Exportable]
		public Int64 ConnenctionTimeout { get; set; }
		[ParameterBind(8L, 0)]
		[PositionId(8L)]
		[Exportable]
		public Int32 MaximumRetries { get; set; }

		[ParameterBind(100L, 1)]
		[PositionId(100L)]
		[Exportable]
		public Int64 TimeOutToWaitingForCompleteApplicationLayerResponse { get; set; }

		[ParameterBind(106L, 1)]
		[PositionId(106L)]
		[Exportable]
		public Int64 SelectCommandTimeOut { get; set; }

		[ParameterBind(107L, 1)]
		[PositionId(107L)]
		[Exportable]
		public Boolean EnableEventDetectionWhenLostCommunication { get; set; }

		[ParameterBind(101L, 1)]
		[PositionId(101L)]
		[Exportable]
		public Int64 IntegrityPolling { get; set; }

		[ParameterBind(102L, 1)]
		[PositionId(102L)]
		[Exportable]
		public Int64 Class1 { get; set; }

		[ParameterBind(103L, 1)]
		[PositionId(103L)]
		[Exportable]
		public Int64 Class2 { get; set; }

		[ParameterBind(104L, 1)]
		[PositionId(104L)]
		[Exportable]
		public Int64 Class3 { get; set; }

		// BitMask
		[ParameterBind(105L, 1)]
		[PositionId(105L)]
		[MaskedAccessProvider(1u << 1)]
		[Exportable]
		public Boolean ExecuteIntegrityPollingWhenDeviceRestart { get; set; }

		/// <summary>
		/// Like the property above, this shares parameter 105 with the flags below, and
		/// MaskedAccessProvider gives each one its own bit. The masks are 1u shifted by 1, 2, 3, 4,
		/// 7, 8, 9, 11 and 13, which gives 2, 4, 8, 16, 128, 256, 512, 2048 and 8192. No two flags
		/// in this class overlap, and bits 0, 5, 6, 10 and 12 have no property here.
		/// </summary>
		[ParameterBind(105L, 1)]
		[PositionId(105L)]
		[MaskedAccessProvider(1u << 2)]
		[Exportable]
		public Boolean ExecuteIntegrityPollingWhenLocalIINBitGoesToZero { get; set; }

		[ParameterBind(105L, 1)]
		[PositionId(105L)]
		[MaskedAccessProvider(1u << 3)]
		[Exportable]
		public Boolean ExecuteIntegrityPollingWhenDeviceTimeout { get; set; }

		[ParameterBind(105L, 1)]
		[PositionId(105L)]
		[MaskedAccessProvider(1u << 4)]
		[Exportable]
		public Boolean ExecuteIntegrityPollingOnEventBufferOverflow { get; set; }

		[ParameterBind(105L, 1)]
		[PositionId(105L)]
		[MaskedAccessProvider(1u << 7)]
		[Exportable]
		public Boolean ExecuteClassOneTwoOrThreePollingWhenRequestedByDevice { get; set; }

		[ParameterBind(105L, 1)]
		[PositionId(105L)]
		[MaskedAccessProvider(1u << 8)]
		[Exportable]
		public Boolean EnableUnsolicitedMessagesWhenDeviceStarting { get; set; }

		[ParameterBind(105L, 1)]
		[PositionId(105L)]
		[MaskedAccessProvider(1u << 9)]
		[Exportable]
		public Boolean DisableUnsolicitedMessagesWhenOnConnectionWithDevice { get; set; }

		[ParameterBind(105L, 1)]
		[PositionId(105L)]
		[MaskedAccessProvider(1u << 11)]
		[Exportable]
		public Boolean ExecuteSynchronizationWhenRequestByDevice { get; set; }

		[ParameterBind(105L, 1)]
		[PositionId(105L)]
		[MaskedAccessProvider(1u << 13)]
		[Exportable]
		public Boolean ExecuteIntegrityPollingWhenDeviceBecomesOnline { get; set; }

        /// <summary>
        /// Confirmation timeout (7) and maximum retries (8) are only verified while
        /// SendsConfirmedUserDataFrames is not Never.
        /// </summary>
        private readonly long[] _parametersDependentsOfConfirmationMode = { 8L, 7L };
        /// <summary>
        /// Parameters 2 and 3 are IPAddress and TcpPort, whose checks AllowVerify skips when the
        /// parent is a terminal.
        /// </summary>
        private readonly long[] _parametersDependentsOfParent = { 2L, 3L };

		public void SetDeviceBinding(IMetaObject metaObject)
		{
			this.MetaObject = metaObject;
		}

        /// <summary>
        /// Decides for each parameter whether its verifiers run, and a description without a
        /// ParameterId is always verified. The parent list is tested first. The two lists share no
        /// IDs, so the order only affects cost, because the parent test loads devices. Example:
        /// ParameterId 7 with SendsConfirmedUserDataFrames set to Never returns false, and any
        /// other mode returns true.
        /// </summary>
        public bool AllowVerify(IPropertyDescription propertyDescription)
        {
            if (propertyDescription.ParameterId.HasValue)
            {
                if (_parametersDependentsOfParent.Contains(propertyDescription.ParameterId.Value))
                    return !VerifyParentIsTerminal();
                if (_parametersDependentsOfConfirmationMode.Contains(propertyDescription.ParameterId.Value))
                    return this.SendsConfirmedUserDataFrames != Dnp3ConfirmationMode.Never;
            }
            return true;
        }

        /// <summary>
        /// Builds a device adapter that knows only TerminalBinding and Dnp3ClientBinding, loads the
        /// parent object and tests the type of the first result. SetDeviceBinding must already have
        /// set MetaObject. The load must also return at least one device, since First throws on an
        /// empty sequence.
        /// </summary>
        internal bool VerifyParentIsTerminal()
        {
            var adapter = AP.Deps.DeviceAdapterFactory.Create();
            adapter.AddDeviceBindType(typeof(TerminalBinding));
            adapter.AddDeviceBindType(typeof(Dnp3ClientBinding));
            return adapter.LoadDevices(MetaObject.ProjectHandle, MetaObject.ParentObjectGuid, false).First() is TerminalBinding;
        }
    }
}
