namespace NextoXF.Diagnostic
{
	using PELTELOR.ElreVia.Common;
	using PELTELOR.ElreVia.Core.Objects;
	using DeviceBinding;
	using DeviceBinding.Mappings;

	/// <summary>
	/// Bound only to devices CpuDeviceMatch accepts, which are CPUs of this family reached through
	/// their 63004 parent connector.
	/// </summary>
	[DeviceMatch(typeof(CpuDeviceMatch))]
	internal class CpuDiagnosticBinding : IDeviceBinding, IDeviceDiagnostic
	{
		public CpuDiagnosticBinding()
		{
			// Every option is off except the hint shown for a variable without a channel mapping.
			DiagnosticMappingVariable =
				AP.Deps.MappingVariableFactory.Create(
					usesFixedChannel: false, isOutputVariable: false, supportsSetAtInit: false,
					variableMayBeUsedMultipleTimes: false, displaysChannelMappedVariable: false,
					displaysChannelMappedVariableDerivativeSuffix: false, displaysNonChannelMappedVariableHint: true,
					supportsForcingSetOnlyVariable: false);
		}

		public IMetaObject MetaObject { get; private set; }

		/// <summary>
		/// The name is stored in the mapping variable, so this property and the mapping always hold
		/// the same value.
		/// </summary>
		public string DiagnosticVariable { get => DiagnosticMappingVariable.VariableName; 
											set => DiagnosticMappingVariable.VariableName = value; }

		[ParameterBind(2147483670L)]
		[MappingVariableAccessProvider]
		public IMappingVariable DiagnosticMappingVariable { get; private set; }

		public void SetDeviceBinding(IMetaObject metaObject) => MetaObject = metaObject;
	}
}
