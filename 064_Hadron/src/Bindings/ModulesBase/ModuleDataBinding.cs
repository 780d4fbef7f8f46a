namespace Hadron.Bindings.ModulesBase
{
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Objects;
    using DeviceBinding;
    using DeviceBinding.Mappings;
    using DeviceBinding.Mappings.Verifiers;

    /// <summary>
    /// Binding for device-independent settings
    /// </summary>
    [TypeGuid("{3911697E-F4C8-4A29-83E7-5FF9553B3790}")]
    [EverythingOrNothing]
    [DeviceBinding.DeviceMatch(typeof(ModuleDeviceMatch))]
    public sealed class ModuleDataBinding : IDeviceBinding
    {
        public ModuleDataBinding()
        {
            // Only the input value source flag is set, so the diagnostic variable accepts just
            // that kind of source.
            this.DiagnosticMappingVariable = AP.Deps.MappingVariableFactory.Create(
                false, // activatedVariable
                false, // activatedBinaryVariable
                false, // activatedIntegerVariable
                false, // activatedArrayVariable
                false, // activatedPointerVariable
                false, // activatedStructVariable
                true, // activatedInputValueSourceVariable
                false); // activatedConstantVariable
        }

        /// <summary>
        /// Gets or sets the name of the diagnostic variable to monitor.
        /// </summary>
        [MappingVariableNameVerifierAttribute("DiagnosticMappingVariable")]
        public string DiagnosticVariableName
        {
            // The name is stored only in the mapping variable, so the verifier and parameter
            // binding see the same value.
            get
            {
                return this.DiagnosticMappingVariable.VariableName;
            }

            set
            {
                this.DiagnosticMappingVariable.VariableName = value;
            }
        }

        /// <summary>
        /// Gets the mapping variable for the storage of diagnostics.
        /// </summary>
        [ParameterBind(0x80000016)]
        [MappingVariableAccessProvider]
        public IMappingVariable DiagnosticMappingVariable { get; private set; }

        /// <summary>
        /// Gets the MetaObject - Binding
        /// </summary>
        public IMetaObject MetaObject { get; private set; }

        /// <summary>
        /// Sets the MetaObject - Binding
        /// </summary>
        /// <param name="metaObject">The MetaObject to bind.</param>
        public void SetDeviceBinding(IMetaObject metaObject)
        {
            this.MetaObject = metaObject;
            // The mapping variable needs the meta object to resolve its name, so it is bound
            // together with the device.
            this.DiagnosticMappingVariable.SetMetaObject(metaObject);
        }
    }
}
