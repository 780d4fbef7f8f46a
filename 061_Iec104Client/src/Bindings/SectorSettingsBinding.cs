/*
 * Holds the settings of one sector: CommonAddressASDU, the general and counter interrogation
 * periods, a command response timeout, and a flag for communication-loss events. Each property is
 * bound at the same ID as its PositionId. CommonAddressASDU uses 0 as the second ParameterBind
 * argument, and the other four use 1. The OverlapIndexVerifier attribute names
 * SectorMappingBinding and its ObjectAddress property, and both classes share the same DeviceBind
 * and ConnectorBind keys.
 */
namespace Iec104.Client.Bindings
{
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Objects;

    using DeviceBinding;
    using DeviceBinding.Mappings.Verifiers;

    using ImportExport.Attributes;
    using Iec104.Common;

    /// <summary>
    /// Represents the device configuration for a 104 Sector.
    /// </summary>
    [TypeGuid("{8D9EBD95-1B02-4702-8518-72949C0237AF}")]
    [DeviceBind("160E 1042", "1")]
    [ConnectorBind("Pelrito.IEC104_CONTROLLED_STATION")]
    [OverlapIndexVerifier(typeof(SectorMappingBinding), nameof(SectorMappingBinding.ObjectAddress))]
    [DeviceExportable("SectorSettings")]
    public sealed class SectorSettingsBinding : IDeviceBinding
    {
        /// <inheritdoc />
        public IMetaObject MetaObject { get; private set; }
        /// <inheritdoc/>
        [ParameterBind(10L, 0)]
        [PositionId(10L)]
        [Exportable]
        public int CommonAddressASDU { get; set; }
        /// <inheritdoc/>
        [ParameterBind(100L, 1)]
        [PositionId(100L)]
        [Exportable]
        public uint GeneralInterrogationPeriod { get; set; }
        /// <inheritdoc/>
        [ParameterBind(101L, 1)]
        [PositionId(101L)]
        [Exportable]
        public uint CounterInterrogationPeriod { get; set; }
        /// <inheritdoc/>
        [ParameterBind(102L, 1)]
        [PositionId(102L)]
        [Exportable]
        public uint CommandResponseTimeOut { get; set; }
        /// <inheritdoc/>
        [ParameterBind(103L, 1)]
        [PositionId(103L)]
        [Exportable]
        public bool EnableCommunicationLossEvents { get; set; }

        /// <inheritdoc />
        public void SetDeviceBinding(IMetaObject metaObject)
        {
            // Only the meta object is recorded. The settings themselves are unaffected by it.
            MetaObject = metaObject;
        }
    }
}
