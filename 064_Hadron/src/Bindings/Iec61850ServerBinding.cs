/*
 * Binds a diagnostic variable name for a logical device connector to parameter 2147483670 through
 * a mapping variable that is created at construction. The string property reads and writes the
 * name held by that mapping variable, so SetDeviceBinding must pass the meta object on to it as
 * well as keep it.
 */
using DeviceBinding;
using DeviceBinding.Mappings;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using Hadron;

namespace Hadron.Bindings
{
    [TypeGuid("{051B3FD0-9466-4495-B050-D0113B671693}")]
    [DeviceBind("160E 0001", "")]
    [ConnectorBind("Nexto.LogicalDevice")]
    public sealed class Iec61850ServerBinding : IDeviceBinding, IDeviceDiagnostic
    {
        public Iec61850ServerBinding()
        {
            // Created in the constructor so that DiagnosticVariable has a mapping variable to read
            // and write before any meta object is set.
            this.DiagnosticMappingVariable = AP.Deps.MappingVariableFactory.Create(false, false, false, false, false, false, true, false);
        }

        public IMetaObject MetaObject
        { get; private set; }

		[ParameterBind(2147483670L)]
		[MappingVariableAccessProvider]
		public IMappingVariable DiagnosticMappingVariable
		{ get; private set; }

		public string DiagnosticVariable
		{
			get => this.DiagnosticMappingVariable.VariableName;
			set => this.DiagnosticMappingVariable.VariableName = value;
		}

		public void SetDeviceBinding(IMetaObject metaObject)
        {
            this.MetaObject = metaObject;
            this.DiagnosticMappingVariable.SetMetaObject(metaObject);
        }
    }
}
