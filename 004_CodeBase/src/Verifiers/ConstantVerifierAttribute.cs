/*
 * Verifies a device binding through a mapping facade that is created by reflection from the type
 * passed to the attribute. Verifier hands the binding to the facade, then fails when the mapped
 * variable's address is a constant that the facade does not accept. On failure it fills the full
 * message, the short message and an error severity, which the caller reads from the attribute
 * afterwards.
 */
using System;
using DeviceBinding;
using PELTELOR.ElreVia.Core.Messages;
using DeviceBinding.Messages;
using DeviceBinding.Mappings;
using System.Globalization;
using DeviceBinding.Verifiers;

namespace CodeBase.Verifiers
{
    /// <summary>
    /// Attribute to check for constant in base device.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class ConstantVerifierAttribute : Attribute, ILegacyDeviceVerifier, IDeviceMessage
    {
        /// <summary>
        /// Created once in the constructor and reused by every Verifier call.
        /// </summary>
        private readonly IConstantMappingFacade _mapping;

        /// <summary>
        /// Initializes a new instance of the <see cref="ConstantVerifierAttribute"/> class.
        /// </summary>
        /// <param name="mappintFacadeType">Type of Variable Mapping conrtol facade.</param>
        public ConstantVerifierAttribute(Type mappintFacadeType)
        {
            if (mappintFacadeType == null)
            {
                throw new ArgumentNullException("mappintFacadeType");
            }

            // The type must implement IConstantMappingFacade, and Activator.CreateInstance then
            // needs a public parameterless constructor or it throws.
            if (!typeof(IConstantMappingFacade).IsAssignableFrom(mappintFacadeType))
            {
                throw new ArgumentException("Must implement interface 'IConstantMappingFacade'", "mappintFacadeType");
            }

            _mapping = (IConstantMappingFacade)Activator.CreateInstance(mappintFacadeType);
        }

        /// <inheritdoc/>
        public string FullMessage { get; private set; }

        /// <inheritdoc/>
        public string ShortMessage { get; private set; }

        /// <inheritdoc/>
        public Severity Severity { get; private set; }

        /// <inheritdoc/>
        public bool IsDeniedSave { get; private set; }

        /// <inheritdoc/>
        public bool Verifier(IDeviceBinding deviceBinding)
        {
            _mapping.SetDeviceBinding(deviceBinding);
            // Fails only when both conditions hold: the address is constant and the facade rejects
            // constants.
            if (_mapping.MappingVariable.IsConstant(VarConstant.Address) && !(_mapping.IsAcceptConstant))
            {
                FullMessage = string.Format(
                    CultureInfo.InvariantCulture, 
                    Strings.ConstantVerifier_FullMessage, 
                    _mapping.ValueVariable, 
                    _mapping.ObjectTypeName, 
                    _mapping.ObjectType);

                // Passing null for the first placeholder leaves the variable value out of the
                // short message.
                ShortMessage = string.Format(
                    CultureInfo.InvariantCulture, 
                    Strings.ConstantVerifier_ShortMessage, 
                    null, 
                    _mapping.ObjectTypeName, 
                    _mapping.ObjectType);

                Severity = Severity.Error;
                return false;
            }

            return true;
        }
    }
}
