/*
 * Binds a client device to one diagnostic mapping variable. The constructor creates that variable
 * with application-qualified access names, so it exists before any property is set.
 * DiagnosticVariable reads and writes the variable's name. SetDeviceBinding stores the meta object
 * and passes it on to the variable, which therefore relies on the constructor having run first.
 */
using PELTELOR.ElreVia.Core.Components;
using DeviceBinding;
using DeviceBinding.Mappings;
using ImportExport.Attributes;

namespace MMS.Client.Bindings
{
    [TypeGuid("{E08F052B-9BEF-4545-921D-CDD1DCEC6445}")]
    [DeviceBind(43514, "160E 1850", "")]
    [ConnectorBind(43514)]
    [DeviceExportable("MMSClientDevice")]
    internal class MmsClientDeviceBinding : IDeviceBinding, IDeviceDiagnostic
    {
        public MmsClientDeviceBinding()
        {
            // The diagnostic variable is a symbol: its access name carries the application.
            DiagnosticMappingVariable = AP.Deps.MappingVariableFactory.Create(isAccessNameWithApplication: true);
        }

        public string DiagnosticVariable
        {
            // The name lives only on the mapping variable, and this property keeps no copy of its
            // own.
            get => DiagnosticMappingVariable.VariableName;
            set => DiagnosticMappingVariable.VariableName = value;
        }

        [ParameterBind(2147483670L)]
        [MappingVariableAccessProvider]
        public DeviceBinding.Mappings.IMappingVariable DiagnosticMappingVariable { get; private set; }

        public PELTELOR.ElreVia.Core.Objects.IMetaObject MetaObject { get; private set; }

        public void SetDeviceBinding(PELTELOR.ElreVia.Core.Objects.IMetaObject metaObject)
        {
            MetaObject = metaObject;
            DiagnosticMappingVariable.SetMetaObject(metaObject);
        }
    }
}
