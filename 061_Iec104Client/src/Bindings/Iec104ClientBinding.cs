/*
 * Binds the client device itself, at the empty DeviceBind sub-key, to one diagnostic variable kept
 * in a factory-made mapping variable. The DiagnosticVariable name is forwarded to that mapping
 * variable and is not stored here. SetDeviceBinding records the meta object and hands it on.
 */
namespace Iec104.Client.Bindings
{
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Objects;

    using DeviceBinding;
    using DeviceBinding.Mappings;

    /// <summary>
    /// Represents a device binding for client.
    /// </summary>
    [TypeGuid("{ADA9C84F-B03F-409D-ACC6-E3E752339E2E}")]
    [DeviceBind("160E 1042", "")]
    [ConnectorBind("Pelrito.IEC104_CLIENT")]
    public sealed class Iec104ClientBinding : IDeviceBinding, IDeviceDiagnostic
    {
        /// <summary>
        /// Default constructor.
        /// </summary>
        public Iec104ClientBinding()
        {
            // The flag pattern matches the other diagnostic variables: the seventh flag is true
            // and all the others are false.
            DiagnosticMappingVariable = AP.Deps.MappingVariableFactory.Create(false, false, false, false, false, false, true, false);
        }

        /// <inheritdoc />
        public IMetaObject MetaObject { get; private set; }

        /// <inheritdoc/>
        public string DiagnosticVariable
        {
            get { return DiagnosticMappingVariable.VariableName; }
            set
            {
                // The setter forwards the name, so the binding and the mapping variable cannot
                // disagree about it.
                DiagnosticMappingVariable.VariableName = value;
            }
        }

        /// <inheritdoc/>
        [ParameterBind(2147483670L)]
        [MappingVariableAccessProvider]
        public IMappingVariable DiagnosticMappingVariable { get; private set; }

        /// <inheritdoc />
        public void SetDeviceBinding(IMetaObject metaObject)
        {
            MetaObject = metaObject;
            // The mapping variable receives the same meta object that was just stored, and this
            // must happen before anything relies on that meta object.
            DiagnosticMappingVariable.SetMetaObject(metaObject);
        }
    }
}
