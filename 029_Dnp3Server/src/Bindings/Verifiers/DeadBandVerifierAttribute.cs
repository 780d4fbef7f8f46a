/*
 * Checks a mapping binding's dead band settings, but only when a dead band variable is named. The
 * named variable must first resolve without error. The binding's static group variation must then
 * be in an allowed list, and its type, size and array dimensions must match those of the dead band
 * variable. The first failed check sets the message properties to describe that failure and
 * returns false; any other path returns true.
 */
namespace Dnp3.Server.Bindings.Verifiers
{
    using System;
    using System.Linq;
    using CodeBase.Helper;
    using CodeBaseUI.Grid;
    using DeviceBinding;
    using Strings = Dnp3.Server.Strings;
    using DeviceBinding.Mappings;
    using DeviceBinding.Verifiers;
    using MessageStorage = PELTELOR.ElreVia.Core.Messages;

    /// <summary>
    /// Device verifier of the dead band variable.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class DeadBandVerifierAttribute : Attribute, ILegacyDeviceVerifier, IDeviceMessage
    {
        /// <summary>
        /// Allowed static groups.
        /// </summary>
        private readonly int[] _validStaticGroups = { 2002, 2006, 2102, 2110, 2001, 2005, 2101, 2109, 3002, 3004, 3001, 3003, 3005 };

        /// <summary>
        /// Gets the full message.
        /// </summary>
        /// <value>The full message.</value>
        public string FullMessage { get; private set; }

        /// <summary>
        /// Gets the short message.
        /// </summary>
        /// <value>The short message.</value>
        public string ShortMessage { get; private set; }

        /// <summary>
        /// Gets the severity.
        /// </summary>
        /// <value>The severity.</value>
        public MessageStorage.Severity Severity { get; private set; }

        /// <summary>
        /// Indicates whether the message avoids saving.
        /// </summary>
        /// <value>The indicator condition.</value>
        public bool IsDeniedSave { get; private set; }

        /// <summary>
        /// Verifier of the dead band custom log message component.
        /// </summary>
        /// <param name="deviceBinding">Device binding.</param>
        /// <returns>Return value of the ElreVia verification.</returns>
        public bool Verifier(IDeviceBinding deviceBinding)
        {
            var binding = deviceBinding as ClientConnectedMappingBinding;
            // A binding with no dead band variable has nothing to check, so it passes at once.
            if (string.IsNullOrEmpty(binding.DeadBandVariable))
            {
                return true;
            }

            // Of the eight flags passed to the factory, only the seventh is set. The resulting
            // variable is used here just to resolve the dead band name and read back its
            // ErrorText.
            var mappingVariable = AP.Deps.MappingVariableFactory.Create(false, false, false, false, false, false, true, false);

            // The meta object is assigned before VariableName, and ErrorText is read only after
            // both are set, so the error reflects the name resolved on this binding's meta object.
            mappingVariable.SetMetaObject(binding.MetaObject);
            mappingVariable.VariableName = binding.DeadBandVariable;

            // If the name produced error text, every compatibility check below is skipped and the
            // method returns true; only a cleanly resolved variable is compared with the mapping.
            if (string.IsNullOrEmpty(mappingVariable.ErrorText))
            {
                // StaticGroupDefaultVariation must be one of the thirteen values in
                // _validStaticGroups: for example 2002 passes, while 101 fails with the static
                // group message.
                if (!this._validStaticGroups.Contains(binding.StaticGroupDefaultVariation))
                {
                    this.FullMessage = Strings.DeadBandVerifier_StaticGroupFullMesssage;
                    this.ShortMessage = Strings.DeadBandVerifier_StaticGroupShortMesssage;
                    this.Severity = MessageStorage.Severity.Error;
                    this.IsDeniedSave = false;
                    return false;
                }

                // The dead band variable must have exactly the mapped variable's type; each
                // failure here and below sets Severity to Error and leaves IsDeniedSave false.
                if (binding.MappingVariableType != binding.DeadBandVariableType)
                {
                    this.FullMessage = Strings.DeadBandVerifier_TypeFullMesssage;
                    this.ShortMessage = Strings.DeadBandVerifier_TypeShortMesssage;
                    this.Severity = MessageStorage.Severity.Error;
                    this.IsDeniedSave = false;
                    return false;
                }

                // Sizes must also be equal, so a mapping of size 4 needs a dead band variable of
                // size 4.
                if (binding.Size != binding.DeadBandSize)
                {
                    this.FullMessage = Strings.DeadBandVerifier_SizeFullMesssage;
                    this.ShortMessage = Strings.DeadBandVerifier_SizeShortMesssage;
                    this.Severity = MessageStorage.Severity.Error;
                    this.IsDeniedSave = false;
                    return false;
                }

                // Array dimensions are compared only when both sides have them; if either is null,
                // this check is skipped and the binding passes.
                if ((binding.MappingVariableArrayDimensions != null && binding.DeadBandVariableArrayDimensions != null) && !TypeHelper.ArrayDimensionCollectionEquals(binding.MappingVariableArrayDimensions, binding.DeadBandVariableArrayDimensions))
                {
                    this.FullMessage = Strings.DeadBandVerifier_ArrayIndexesFullMesssage;
                    this.ShortMessage = Strings.DeadBandVerifier_ArrayIndexesShortMesssage;
                    this.Severity = MessageStorage.Severity.Error;
                    this.IsDeniedSave = false;
                    return false;
                }
            }

            return true;
        }
    }
}
