/*
 * Holds the connection settings of a client station: port, IP address, the timeouts T1 to T3, and
 * the K and W parameters. Each property's ParameterBind and PositionId use the same ID, running
 * from 0 to 6 in declaration order. Only T1 and T3 carry LinkLayerTimeOutsVerifier, each with its
 * own ID, so T2 is not checked by it. IPAddress is the only property with its own verifier and
 * access provider. Every setting is a plain auto-property with no cross-checks in this class.
 */
namespace Iec104.Client.Bindings
{
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Objects;

    using DeviceBinding;
    using DeviceBinding.AccessProviders;

    using Iec104.Common;
    using Iec104.Common.Verifiers;

    using CodeBase.Verifiers;

    using ImportExport.Attributes;

    /// <summary>
    /// Represents the device configuration for a 104 CLIENT.
    /// </summary>
    [TypeGuid("{8306B39E-3C09-4D90-B827-D13EE6088E2B}")]
    [DeviceBind("160E 1042", "0")]
    [ConnectorBind("Pelrito.IEC104_CLIENT")]
    [DeviceExportable("ControlledStationSettings")]
    public sealed class ControlledStationSettingsBinding : IIec104DataLinkBinding
    {
        /// <inheritdoc />
        public IMetaObject MetaObject { get; private set; }

        /// <inheritdoc/>
        [ParameterBind(0L)]
        [PositionId(0L)]
        [Exportable]
        public int PortNumber { get; set; }

        /// <inheritdoc/>
        [ParameterBind(1L)]
        [PositionId(1L)]
        [IPAddressVerifier(1L)]
        [IPAddressAccessProvider]
        [Exportable]
        public string IPAddress { get; set; }

        /// <inheritdoc />
        [ParameterBind(2L)]
        [PositionId(2L)]
        [LinkLayerTimeOutsVerifier(2L)]
        [Exportable]
        public int TimeOutT1 { get; set; }

        /// <inheritdoc />
        [ParameterBind(3L)]
        [PositionId(3L)]
        [Exportable]
        public int TimeOutT2 { get; set; }

        /// <inheritdoc />
        [ParameterBind(4L)]
        [PositionId(4L)]
        [LinkLayerTimeOutsVerifier(4L)]
        [Exportable]
        public int TimeOutT3 { get; set; }

        /// <inheritdoc />
        [ParameterBind(5L)]
        [PositionId(5L)]
        [Exportable]
        public byte ParameterK { get; set; }

        /// <inheritdoc />
        [ParameterBind(6L)]
        [PositionId(6L)]
        [Exportable]
        public byte ParameterW { get; set; }

        /// <inheritdoc />
        public void SetDeviceBinding(IMetaObject metaObject)
        {
            // Only the meta object is recorded. None of the settings depend on it.
            MetaObject = metaObject;
        }
    }
}
