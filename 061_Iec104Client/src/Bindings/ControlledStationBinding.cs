/*
 * Binds a client station to one diagnostic variable, which is held in a mapping variable created
 * by the factory. DiagnosticVariable reads and writes the name directly on that mapping variable
 * and keeps no copy of it. SetDeviceBinding stores the meta object and passes it on to the mapping
 * variable. The class matches Iec104ClientBinding except for the second DeviceBind argument, "0"
 * here and "" there.
 */
namespace Iec104.Client.Bindings
{
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Objects;

    using DeviceBinding;
    using DeviceBinding.Mappings;

    /// <summary>
    /// Represents a device binding for client station.
    /// </summary>
    [TypeGuid("{484BB894-F08F-4284-AB8C-5200331893D1}")]
    [DeviceBind("160E 1042", "0")]
    [ConnectorBind("Pelrito.IEC104_CLIENT")]
    public sealed class ControlledStationBinding : IDeviceBinding, IDeviceDiagnostic
    {
        /// <summary>
        /// Default constructor.
        /// </summary>
        public ControlledStationBinding()
        {
            // The factory's seventh flag is true and every other flag is false, the same
            // combination used for the client's diagnostic variable and for the sector quality
            // variable.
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
                // The name is written straight to the mapping variable, so
                // DiagnosticMappingVariable sees the change immediately.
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
            // The meta object is stored here before it is passed on. Until this method runs,
            // MetaObject stays null.
            DiagnosticMappingVariable.SetMetaObject(metaObject);
        }
    }
}
