/*
 * Binds the top-level DNP3 client device to its configuration: one exported parameter,
 * AddressMaster, and a diagnostic variable held in an IMappingVariable. The string
 * DiagnosticVariable reads and writes straight through to that variable's name. The variable must
 * therefore exist before any property access, which is why the constructor creates it.
 */
using System;
using DeviceBinding;
using ImportExport.Attributes;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using DeviceBinding.Mappings;

namespace Dnp3.Client.Bindings
{
    [TypeGuid("{DADBC696-570F-4EEE-8222-5D9E16E638E7}")]
    [DeviceBind("1026 8002", "")]
    [ConnectorBind("Pelrito.DNP3_CLIENT")]
    [DeviceExportable("DnpClient")]
    public sealed class Dnp3ClientBinding : IDeviceBinding, IDeviceDiagnostic
    {
        public Dnp3ClientBinding()
        {
            this.DiagnosticMappingVariable = AP.Deps.MappingVariableFactory.Create(false, false, false, false, false, false, true, false);
        }

        #region IDeviceBinding Members

        public IMetaObject MetaObject { get; private set; }

        [ParameterBind(0L)]
        [PositionId(0L)]
        [Exportable]
        public Int32 AddressMaster { get; set; }

        #endregion

        #region [IDeviceDiagnostic ]
        public string DiagnosticVariable
        {
            get
            {
                return this.DiagnosticMappingVariable.VariableName;
            }

            set
            {
                this.DiagnosticMappingVariable.VariableName = value;
            }
        }

        [ParameterBind(2147483670L)]
        [MappingVariableAccessProvider]
        public IMappingVariable DiagnosticMappingVariable { get; private set; }
        #endregion

        /// <summary>
        /// Stores the meta object and passes it on to the diagnostic variable. Until this runs,
        /// MetaObject is null and the diagnostic variable has no meta object.
        /// </summary>
        public void SetDeviceBinding(IMetaObject metaObject)
        {
            this.MetaObject = metaObject;
            this.DiagnosticMappingVariable.SetMetaObject(metaObject);
        }
    }
}
