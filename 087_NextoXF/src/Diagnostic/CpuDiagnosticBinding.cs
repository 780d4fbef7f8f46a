/*
 * Binding for devices accepted by CpuDeviceMatch that holds the CPU's diagnostic variable.
 * DiagnosticVariable reads and writes the mapping variable's name, so both views share one value.
 * The meta object is supplied later through SetDeviceBinding.
 */
namespace NextoXF.Diagnostic
{
	using PELTELOR.ElreVia.Core.Objects;
	using DeviceBinding;
	using DeviceBinding.Mappings;

	[DeviceMatch(typeof(CpuDeviceMatch))]
	internal class CpuDiagnosticBinding : IDeviceBinding, IDeviceDiagnostic
	{
		public CpuDiagnosticBinding()
		{
			// A plain variable: the factory's allow options all stay off.
			DiagnosticMappingVariable = AP.Deps.MappingVariableFactory.Create();
		}

		public IMetaObject MetaObject { get; private set; }

		public string DiagnosticVariable { get => DiagnosticMappingVariable.VariableName; 
											set => DiagnosticMappingVariable.VariableName = value; }

		/// <summary>
		/// The attribute ties this variable to the device parameter with this id.
		/// </summary>
		[ParameterBind(2147483670L)]
		[MappingVariableAccessProvider]
		public IMappingVariable DiagnosticMappingVariable { get; private set; }

		public void SetDeviceBinding(IMetaObject metaObject) => MetaObject = metaObject;
	}
}
