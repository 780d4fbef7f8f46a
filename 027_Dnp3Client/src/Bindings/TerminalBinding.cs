/*
 * Binds a DNP3 terminal object holding the client IP address, port and link confirmation settings
 * under parameter IDs 2, 3, 6, 7 and 8. OutstationBinding checks whether its parent loads as this
 * type, and if so it skips verifying its own IP address and port. This class implements no
 * IAllowVerifier, so nothing here gates its own IP address check.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using CodeBase.Verifiers;
using DeviceBinding;
using ImportExport.Attributes;
using System;

namespace Dnp3.Client.Bindings
{
    [TypeGuid("{EDB789DE-86BE-42B8-827C-D854BDBA07DD}")]
    [DeviceBind("1026 8002", "1")]
    [ConnectorBind("Pelrito.DNP3_TERMINAL")]
    [DeviceExportable("DnpClientTerminal")]
    public sealed class TerminalBinding : IDeviceBinding
    {
        public IMetaObject MetaObject { get; private set; }

        [IPAddressVerifier(2L)]
        [ParameterBind(2L)]
        [PositionId(2L)]
        [Exportable]
        public string ClientIPAddress { get; set; }

        [ParameterBind(3L)]
        [PositionId(3L)]
        [Exportable]
        public Int32 Port { get; set; }

        [ParameterBind(6L)]
        [PositionId(6L)]
        [Exportable]
        public Dnp3ConfirmationMode LinkLayerConfirmationMode { get; set; }

        [ParameterBind(7L)]
        [PositionId(7L)]
        [Exportable]
        public Int64 ConfirmTimeOut { get; set; }

        [ParameterBind(8L)]
        [PositionId(8L)]
        [Exportable]
        public Int32 MaxRetries { get; set; }

        public void SetDeviceBinding(IMetaObject metaObject)
        {
            this.MetaObject = metaObject;
        }
    }
}
