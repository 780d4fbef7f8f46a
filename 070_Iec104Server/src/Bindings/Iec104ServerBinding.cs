namespace Iec104.Server.Bindings
{
    using System.Collections.Generic;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Objects;
    using DeviceBinding;
    using DeviceBinding.Mappings;
    using ImportExport.Attributes;
    using Protocols.Extensions;
    using Protocols.Verifiers;
    using AP = Iec104.Server.AP;

    /// <summary>
    /// IEE104 Server device implementation.
    /// </summary>
    [TypeGuid("{ABA16C4F-DD71-4E1A-96AD-CAE55F86E204}")]
    [DeviceBind("160E 1041", "")]
    [ConnectorBind("Nexto.IEC104_SERVER")]
    [DeviceExportable("Iec104Server")]
    public sealed class Iec104ServerBinding : IDeviceBinding, IDeviceDiagnostic, IListenVerifier
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Iec104ServerBinding"/> class.
        /// </summary>
        public Iec104ServerBinding()
        {
            // Created in the constructor because DiagnosticMappingVariable has a private setter
            // and is assigned nowhere else, so the DiagnosticVariable accessors never meet a null
            // reference. The eight flags are passed to the factory as they stand.
            this.DiagnosticMappingVariable = AP.Deps.MappingVariableFactory.Create(false, false, false, false, false, false, true, false);
        }

        /// <summary>
        /// Gets MetaObject of project node
        /// </summary>
        public IMetaObject MetaObject { get; private set; }

        /// <summary>
        /// Gets or sets tCP port
        /// </summary>
        [ParameterBind(0)]
        [PositionId(0)]
        [Exportable]
        public int TcpPort { get; set; }

        /// <summary>
        /// Gets or sets connection mode
        /// </summary>
        [ParameterBind(1)]
        [PositionId(1)]
        [Exportable]
        public Iec104ConnectionMode ConnectionMode { get; set; }

        /// <inheritdoc/>
        public string DiagnosticVariable
        {
            get
            {
                // DiagnosticVariable stores nothing of its own; it reads and writes the mapping
                // variable's name, so the two values cannot drift apart.
                return this.DiagnosticMappingVariable.VariableName;
            }

            set
            {
                this.DiagnosticMappingVariable.VariableName = value;
            }
        }

        /// <inheritdoc/>
        [ParameterBind(2147483670)]
        [MappingVariableAccessProvider]
        public IMappingVariable DiagnosticMappingVariable { get; private set; }

        /// <inheritdoc/>
        public void SetDeviceBinding(IMetaObject metaObject)
        {
            this.MetaObject = metaObject;
            // Passes the same MetaObject on to the diagnostic mapping variable, so the binding and
            // its variable refer to one project node.
            this.DiagnosticMappingVariable.SetMetaObject(metaObject);
        }

        /// <inheritdoc/>
        public IEnumerable<ListenDescription> GetListenPorts()
        {
            // In Port mode the sequence is empty and no TCP port is reported. In IP mode one entry
            // is yielded: for example, TcpPort 2404 gives TCP/2404 at PositionId 0, which matches
            // the PositionId of TcpPort.
            if (this.ConnectionMode == Iec104ConnectionMode.IP)
            {
                yield return new ListenDescription { Protocol = "TCP", Port = this.TcpPort, PositionId = 0 };
            }
        }
    }
}
