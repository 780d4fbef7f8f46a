using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using DeviceBinding;
using DeviceBinding.AccessProviders;
using ImportExport.Attributes;
using Protocols.Verifiers;
using Dnp3.Server.Bindings.Verifiers;

namespace Dnp3.Server.Bindings {
    /// <summary>
    /// This binding is the settings of the ClientConnected Object in Elrevia IEC
    /// </summary>    
    [TypeGuid("{765D0774-1EC2-42A7-A493-C5A5C315B884}")]
    [DeviceBind("1026 8001", "0")]
    [ConnectorBind("Nexto.DNP3_SERVER")]
    [DeviceExportable("DnpServerClient")]
    public sealed class ClientConnectedSettingsBinding : IDeviceBinding, IListenVerifier {
        #region Properties
        /// <summary>
        /// Gets the MetaObject of this Device
        /// </summary>
        public IMetaObject MetaObject { get; private set; }
        #endregion

        #region Bound Properties
        /// <summary>
        /// Parameters 0 to 9 sit in section 0, 100 to 111 in section 1 and 200 and up in section 2;
        /// the first ParameterBind argument and PositionId must stay equal so messages point at the
        /// right field.
        /// </summary>
        [ParameterBind(0, 0)]
        [PositionId(0)]
        [Exportable]
        public int AddressOutstation { get; set; }

        [ParameterBind(1, 0)]
        [PositionId(1)]
        [Exportable]
        public int AddressMaster { get; set; }

        /// <summary>
        /// The IP verifier is given position 2 so its error lands on this field; it is skipped when
        /// the server runs in Port mode.
        /// </summary>
        [ParameterBind(2, 0)]
        [PositionId(2)]
        [ClientIPVerifier(2)]
        [IPAddressAccessProvider]
        [Exportable]
        public string IPAddressMaster { get; set; }

        [ParameterBind(3, 0)]
        [PositionId(3)]
        [Exportable]
        public int ListenPort { get; set; }

        [ParameterBind(4, 0)]
        [PositionId(4)]
        [Exportable]
        public bool EnableMasterAddressValidation { get; set; }

        [ParameterBind(5, 0)]
        [PositionId(5)]
        [Exportable]
        public bool EnableSelfAddress { get; set; }

        [ParameterBind(6, 0)]
        [PositionId(6)]
        [Exportable]
        public long KeepAlive { get; set; }

        /// <summary>
        /// Stored as the enum value of the device parameter, so reordering Dnp3ConfirmationMode
        /// members changes what existing projects load.
        /// </summary>
        [ParameterBind(7, 0)]
        [PositionId(7)]
        [Exportable]
        public Dnp3ConfirmationMode SendsConfirmedUserDataFrames { get; set; }

        [ParameterBind(8, 0)]
        [PositionId(8)]
        [Exportable]
        public long LinkLayerConfirmationTimeout { get; set; }

        [ParameterBind(9, 0)]
        [PositionId(9)]
        [Exportable]
        public int LinkLayerConfimationRetries { get; set; }

        /// <summary>
        /// Section 1 holds application layer settings; their ids are kept out of order on the page
        /// only by declaration, the PositionId decides placement.
        /// </summary>
        [ParameterBind(100, 1)]
        [PositionId(100)]
        [Exportable]
        public bool AllowMultiFragmentedResponses { get; set; }

        [ParameterBind(101, 1)]
        [PositionId(101)]
        [Exportable]
        public bool RequestConfirmationOfMultiFragmentedResponses { get; set; }

        [ParameterBind(102, 1)]
        [PositionId(102)]
        [Exportable]
        public int TXFragmentLength { get; set; }

        /// <summary>
        /// Time to wait for the confirmation of a Request
        /// </summary>
        [ParameterBind(103, 1)]
        [PositionId(103)]
        [Exportable]
        public long ConfirmationTimeOut { get; set; }

        /// <summary>
        /// Flag for activate or not the synchronization with the connected
        /// <br>Master/client </br>Device
        /// </summary>
        [ParameterBind(106, 1)]
        [PositionId(106)]
        [Exportable]
        public bool EnableTimeSynchronization { get; set; }

        /// <summary>
        /// Minimal interval time whether once the object receive the time
        /// <br>form another device it will wait this time for a new</br>
        /// <br>synchronization request from the same master/client device.</br>
        /// </summary>
        [ParameterBind(107, 1)]
        [PositionId(107)]
        [Exportable]
        public long SynchronizationTimeOut { get; set; }

        /// <summary>
        /// Flag to Decide whether check if the dnp3 slave (this) use local time
        /// </summary>
        [ParameterBind(110, 1, IgnoreWhenNonExistent = true)]
        [PositionId(110)]
        [Exportable]
        public bool UseLocalTime { get; set; }

        /// <summary>
        /// Flag to decide whether the master/client send the time synchronization
        /// <br>in local time, if false the synchronization is UTC</br>
        /// </summary>
        [ParameterBind(111, 1, IgnoreWhenNonExistent = true)]
        [PositionId(111)]
        [Exportable]
        public bool TimeSyncCmdReceivedInLocalTime { get; set; }

        /// <summary>
        /// Time for wait between the select and operate command
        /// </summary>
        [ParameterBind(108, 1)]
        [PositionId(108)]
        [Exportable]
        public long MaximumTimeBetweenSelectAndOperate { get; set; }

        /// <summary>
        /// Type transmission mode of the Analog Input Events
        /// OnlyTheLastNotTransmittedEventPerPoint
        /// AllEvents
        /// </summary>
        [ParameterBind(109, 1, IgnoreWhenNonExistent = true)]
        [PositionId(109)]
        [Exportable]
        public Dnp3TransmissionModeAnalogInputEvents TransmissionModeAnalogInputEvents { get; set; }

        /// <summary>
        /// Section 2 holds unsolicited response settings; ids start at 203 as shown here.
        /// </summary>
        [ParameterBind(203, 2)]
        [PositionId(203)]
        [Exportable]
        public bool EnableUnsolicitedMessages { get; set; }

        [ParameterBind(204, 2)]
        [PositionId(204)]
        [Exportable]
        public int UnsolRetries { get; set; }

        [ParameterBind(205, 2)]
        [PositionId(205)]
        [Exportable]
        public long UnsolTimeOut { get; set; }

        [ParameterBind(206, 2)]
        [PositionId(206)]
        [Exportable]
        public long UnsolTryAgain { get; set; }

        [ParameterBind(207, 2)]
        [PositionId(207)]
        [Exportable]
        public int UnsolTriggerClass1Event { get; set; }

        [ParameterBind(208, 2)]
        [PositionId(208)]
        [Exportable]
        public int UnsolTriggerClass2Event { get; set; }

        [ParameterBind(209, 2)]
        [PositionId(209)]
        [Exportable]
        public int UnsolTriggerClass3Event { get; set; }

        [ParameterBind(210, 2)]
        [PositionId(210)]
        [Exportable]
        public long UnsolTriggerHoldTimeClass1 { get; set; }

        [ParameterBind(211, 2)]
        [PositionId(211)]
        [Exportable]
        public long UnsolTriggerHoldTimeClass2 { get; set; }

        [ParameterBind(212, 2)]
        [PositionId(212)]
        [Exportable]
        public long UnsolTriggerHoldTimeClass3 { get; set; }
        #endregion

        #region IDeviceBinding Members
        /// <summary>
        /// Implementation of the IDeviceBinding.SetDeviceBinding method
        /// </summary>
        /// <param name="metaObject">MetaObject</param>
        public void SetDeviceBinding(IMetaObject metaObject) {
            // Must run before GetListenPorts, which reads the project handle and parent guid from
            // this meta object.
            MetaObject = metaObject;
        }
        #endregion

        #region IListenVerifier Members
        /// <summary>
        /// Implementation of IListenVerifier.GetListenPorts
        /// </summary>
        /// <returns>List of listen ports</returns>
        public IEnumerable<ListenDescription> GetListenPorts() {
            // The parent server device is loaded to find its connection mode, because the listen
            // port here only applies in Port mode.
            var adapter = AP.Deps.DeviceAdapterFactory.Create();
            adapter.AddDeviceBindType(typeof(Dnp3ServerBinding));
            // FirstOrDefault yields null when the parent is not a DNP3 server binding; then no
            // port is reported.
            var elreViaDevice = ((System.Collections.IEnumerable)adapter.LoadDevices(MetaObject.ProjectHandle, MetaObject.ParentObjectGuid, false)).Cast<Dnp3ServerBinding>().FirstOrDefault();
            if (elreViaDevice != null && (elreViaDevice.ConnectionMode == Dnp3ConnectionMode.Port)) {
                // PositionId 3 matches ListenPort so a port conflict is reported on that field.
                yield return new ListenDescription() { Protocol = "TCP", Port = ListenPort, PositionId = 3 };
            }
        }
        #endregion
    }
}
