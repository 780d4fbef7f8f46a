namespace DeviceBinding.Mappings.Verifiers
{
    using System.Diagnostics.CodeAnalysis;
    using System.Reflection;
    using PELTELOR.ElreVia.Core.Messages;
    using CommunityToolkit.Diagnostics;
    using static DeviceBinding.AP;
    using DeviceBinding.Verifiers;

    /// <summary>
    /// This class is responsible to validate the IMappingVariable instance linked to MappingVariableNameVerifierAttribute PropertyInfo.
    /// </summary>
    public sealed class MappingVariableNameVerifier : ILegacyDeviceVerifier, IDeviceMessage
    {
        private readonly MappingVariableNameVerifierAttribute attribute;

        /// <summary>
        /// Initializes a new instance of the <see cref="MappingVariableNameVerifier"/> class.
        /// </summary>
        /// <param name="attribute">MappingVariableAttribute instance.</param>
        public MappingVariableNameVerifier(MappingVariableNameVerifierAttribute attribute)
        {
            Guard.IsNotNull(attribute, nameof(attribute));

            this.attribute = attribute;
        }

        /// <summary>
        /// Gets a value indicating whether if it accepts empty value or not.
        /// </summary>
        public bool AcceptEmptyValue
        {
            get { return attribute.AcceptEmptyValue; }
        }

        /// <summary>
        /// Gets or sets the full message of verification result.
        /// </summary>
        public string FullMessage { get; private set; }

        /// <summary>
        /// Gets or sets the short message of verification result.
        /// </summary>
        public string ShortMessage { get; private set; }

        /// <summary>
        /// Gets or sets the severity of verification result.
        /// </summary>
        public Severity Severity { get; private set; }

        /// <summary>
        /// Gets a value indicating whether determines whether or not to deny the user to save and compile the binding.
        /// </summary>
        public bool IsDeniedSave { get; private set; }

        /// <summary>
        /// Gets the associated MappingVariable property name.
        /// </summary>
        public string MappingVariablePropertyName
        {
            get { return attribute.MappingVariablePropertyName; }
        }

        /// <summary>
        /// Gets associated mapping variable instance into deviceBinding using memberInfo.
        /// </summary>
        /// <param name="deviceBinding">Device binding instance to search into.</param>
        /// <param name="memberInfo">Member information instance to be found.</param>
        /// <returns>Instance of mapping variable identified.</returns>
        public static IMappingVariable GetMappingVariable(IDeviceBinding deviceBinding, MemberInfo memberInfo)
        {
            return MappingVariableNameVerifierAttribute.GetMappingVariable(deviceBinding, memberInfo);
        }

        /// <summary>
        /// Gets associated mapping variable instance into deviceBinding using verifier information.
        /// </summary>
        /// <param name="deviceBinding">Device binding instance to search into.</param>
        /// <returns>Instance of mapping variable identified.</returns>
        public IMappingVariable GetMappingVariable(IDeviceBinding deviceBinding)
        {
            return attribute.GetMappingVariable(deviceBinding);
        }

        /// <inheritdoc />
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "General exceptions is appropriate here.")]
        public bool Verifier(IDeviceBinding deviceBinding)
        {
            // Relies on the binding's mapping variable having been validated already: ErrorText is
            // read as it stands, with no reevaluation here.
            IMappingVariable mappingVariable = GetMappingVariable(deviceBinding);

            ////// validate attributes with device binding
            string validationError = null;
            // Only an empty or null name fails here; whitespace-only text passes this check, and
            // validation does not flag it as an error either.
            if (AcceptEmptyValue == false && string.IsNullOrEmpty(mappingVariable.VariableName))
            {
                validationError = Strings.VariableNameVerifier_VariableNameShouldBeInformed;
            }

            // when an evaluation occurs, this error happens
            if (!string.IsNullOrEmpty(mappingVariable.ErrorText))
            {
                validationError = mappingVariable.ErrorText;
            }

            if (!string.IsNullOrEmpty(validationError))
            {
                this.FullMessage = validationError;
                this.ShortMessage = validationError;
                this.Severity = Severity.Error;
                // Failures are reported as errors but still allow saving.
                this.IsDeniedSave = false;
                return false;
            }

            return true;
        }
    }
}
