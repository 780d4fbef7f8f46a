using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Reflection;
using PELTELOR.ElreVia.Core.Messages;
using CodeBase.Mappings;
using CommunityToolkit.Diagnostics;
using DeviceBinding.Mappings;
using DeviceBinding.Verifiers;

namespace DeviceBinding.Mappings.Verifiers
{
    /// <summary>
    /// Verifier that checks if device binding has a variable name.
    /// </summary>
    public sealed class VariableNameVerifier : ILegacyDeviceVerifier
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="VariableNameVerifier" /> class.
        /// </summary>
        /// <param name="associatedMappingVariable">The associated mapping variable.</param>
        /// <param name="acceptEmptyValue">if set to <c>true</c> accepts empty variable names.</param>
        public VariableNameVerifier(string associatedMappingVariable, bool acceptEmptyValue = false)
        {
            AssociatedMappingVariable = associatedMappingVariable;
            AcceptEmptyValue = acceptEmptyValue;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="VariableNameVerifier"/> class.
        /// </summary>
        /// <exception cref="ArgumentNullException"><paramref name="attribute"/> is <see langword="null"/>.</exception>
        /// <param name="attribute">The configuration attribute.</param>
        public VariableNameVerifier(VariableNameVerifierAttribute attribute)
        {
            Guard.IsNotNull(attribute, nameof(attribute));

            this.AssociatedMappingVariable = attribute.AssociatedMappingVariable;
            this.AcceptEmptyValue = attribute.AcceptEmptyValue;
        }

        #region Public properties

        /// <summary>
        /// Gets a value indicating whether this instance can have empty values for the property AssociatedMappingVariable.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance can have empty values for the property AssociatedMappingVariable; otherwise, <c>false</c>.
        /// </value>
        public bool AcceptEmptyValue { get; private set; }

        /// <summary>
        /// Gets the name of the mapping variable property associated with this instance.
        /// </summary>
        /// <value>
        /// The name of the mapping variable property associated with this instance.
        /// </value>
        public string AssociatedMappingVariable { get; private set; }

        #endregion

        #region IDeviceVerifier Members

        /// <summary>
        /// The full message to be shown to the user.
        /// </summary>
        public string FullMessage { get; private set; }

        /// <summary>
        /// The reduced message to be shown to the user.
        /// </summary>
        public string ShortMessage { get; private set; }

        /// <summary>
        /// Indicates how the message should be handled.
        /// </summary>
        public Severity Severity { get; private set; }

        /// <summary>
        /// Indicates if the file will be saved if this message has an error and the verification must be done.
        /// </summary>
        public bool IsDeniedSave { get; private set; }
        #endregion

        #region Public virtual methods

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "General exceptions is appropriate here.")]
        public bool Verifier(DeviceBinding.IDeviceBinding deviceBinding)
        {
            // The field is looked up by name up the type hierarchy; a missing field throws
            // IncorrectFieldNameException.
            IMappingVariable mappingVariable = GetFieldInfo(deviceBinding.GetType(), this.AssociatedMappingVariable).GetValue(deviceBinding) as IMappingVariable;
            // Assigning the name to itself runs the property setter again, which may refresh
            // ErrorText before it is read below.
            mappingVariable.VariableName = mappingVariable.VariableName;

            string name = null;

            // An empty name fails only when empty values are not accepted.
            if (!this.AcceptEmptyValue && string.IsNullOrEmpty(mappingVariable.VariableName))
            {
                name = Strings.VariableNameVerifier_VariableNameShouldBeInformed;
            }

            // An error text from the variable overrides the empty-name message, so only one
            // message is reported.
            if (!string.IsNullOrEmpty(mappingVariable.ErrorText))
            {
                name = mappingVariable.ErrorText;
            }

            if (!string.IsNullOrEmpty(name))
            {
                FullMessage = name;
                ShortMessage = name;
                Severity = Severity.Error;
                IsDeniedSave = false;
                return false;
            }

            return true;
        }
        #endregion

        #region Private methods

        /// <summary>
        /// Searches the type and then each base type, because GetField does not return private
        /// fields declared on a base class.
        /// </summary>
        private static FieldInfo GetFieldInfo(Type type, string fieldName)
        {
            FieldInfo result = type
                .GetField(fieldName, BindingFlags.Default | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public | BindingFlags.Static);

            if (result != null)
            {
                return result;
            }

            if (type.BaseType != null)
            {
                return GetFieldInfo(type.BaseType, fieldName);
            }

            throw new IncorrectFieldNameException(string.Format(CultureInfo.InvariantCulture, "The field {0} not exists in the binding.", fieldName));
        }
        #endregion
    }
}
