using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using DeviceBinding;
using DeviceBinding.Mappings;
using ImportExport.Attributes;
using Protocols.Verifiers;
using System.Collections.Generic;

namespace Dnp3.Server.Bindings {
    /// <summary>
    /// This binding is for the Dnp3Server Object in ElreVia IEC
    /// </summary>    
    [TypeGuid("{B296558E-6444-4E89-AF39-274986826C47}")]
    [DeviceBind("1026 8001", "")]
    [ConnectorBind("Nexto.DNP3_SERVER")]
    [DeviceExportable("DnpServer")]
    public sealed class Dnp3ServerBinding : IDeviceBinding, IDeviceDiagnostic, IListenVerifier {
        #region Constructor
        public Dnp3ServerBinding()
            : base() {
            // Only the seventh flag is set for the diagnostic variable; the meaning of each flag
            // lies in the factory.
            DiagnosticMappingVariable = AP.Deps.MappingVariableFactory.Create(false, false, false, false, false, false, true, false);
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets the MetaObject of this Device
        /// </summary>
        public IMetaObject MetaObject { get; private set; }
        #endregion

        #region Bound Properties
        [ParameterBind(0)]
        [PositionId(0)]
        [Exportable]
        public int TcpPort { get; set; }

        /// <summary>
        /// Define the connection mode of the dnpserver
        /// Ip - Connection made via Ethernet or other device where protocol is Ip - Tcp
        /// Port - connection made via serial port or internal connection in backplane where protocol not exists
        /// </summary>
        [ParameterBind(1)]
        [PositionId(1)]
        [Exportable]
        public Dnp3ConnectionMode ConnectionMode { get; set; }

        /// <summary>
        /// String containing the name of the Mapping Variable containing the status of the Dnp Server Device.
        /// </summary>
        public string DiagnosticVariable {
            // Forwards to the mapping variable, so the name is never stored twice and cannot drift
            // from the bound value.
            get { return DiagnosticMappingVariable.VariableName; }
            set { DiagnosticMappingVariable.VariableName = value; }
        }

        /// <summary>
        /// Contains the reference to the mapping variable responsible for controlling the DNP3 port diagnostics.
        /// </summary>
        [ParameterBind(2147483670L)]
        [MappingVariableAccessProvider]
        public IMappingVariable DiagnosticMappingVariable {
            // Created once in the constructor and never replaced, so SetDeviceBinding can always
            // call into it without a null check.
            get;
            private set;
        }
        #endregion        

        #region IDeviceBinding Members
        /// <summary>
        /// Implementation of the IDeviceBinding.SetDeviceBinding method
        /// </summary>
        /// <param name="metaObject">MetaObject</param>
        public void SetDeviceBinding(IMetaObject metaObject) {
            MetaObject = metaObject;
            // The mapping variable needs the meta object to resolve its variable name against the
            // project.
            DiagnosticMappingVariable.SetMetaObject(metaObject);
        }
        #endregion

        #region IListenVerifier Members
        /// <summary>
        /// Implementation of IListenVerifier.GetListenPorts
        /// </summary>
        /// <returns>List of listen ports</returns>
        public IEnumerable<ListenDescription> GetListenPorts() {
            // In IP mode the server listens on TcpPort; in Port mode no TCP port is claimed here
            // and each client settings binding reports its own.
            if (ConnectionMode == Dnp3ConnectionMode.IP) {
                // PositionId 0 matches TcpPort so a conflict message points at that field.
                yield return new ListenDescription { Protocol = "TCP", Port = TcpPort, PositionId = 0L };
            }
        }
        #endregion
    }
}
