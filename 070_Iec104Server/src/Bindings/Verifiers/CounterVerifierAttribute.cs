/*
 * Checks a mapping binding's counter variable against its IEC104 object type, where 6 is the only
 * type listed as valid. The result is true for a pass. On false, FullMessage, ShortMessage,
 * Severity and IsDeniedSave are filled with a warning that does not deny saving. A temporary
 * mapping variable resolves the counter variable name, and the requirement, type and size checks
 * run only when that resolution leaves ErrorText empty.
 */
namespace Iec104.Server.Bindings.Verifiers
{
    using System;
    using System.Linq;
    using PELTELOR.ElreVia.Core.Messages;
    using DeviceBinding;
    using DeviceBinding.Mappings;
    using DeviceBinding.Verifiers;
    using AP = Iec104.Server.AP;
    using Strings = Iec104.Server.Strings;

    /// <summary>
    /// Check verifier for counter.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class CounterVerifierAttribute : Attribute, ILegacyDeviceVerifier, IDeviceMessage
    {
        /// <summary>
        /// This array are valid IEC104 types for counter.
        /// </summary>
        private readonly int[] _validIec104Types = new[]
        {
            6
        };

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
            // The counter fields are read directly from ClientConnectedMappingBinding, so the
            // attribute is meant for properties of that binding type.
            var connectedMappingBinding = deviceBinding as ClientConnectedMappingBinding;

            // There is nothing to check when no counter variable is named and the type is not 6.
            // For example, type 3 with an empty counter name passes here at once.
            if (string.IsNullOrEmpty(connectedMappingBinding.CounterVariable) && !this._validIec104Types.Contains(connectedMappingBinding.ObjectType))
            {
                return true;
            }

            // A fresh reference is built on each call, so the counter name is resolved against
            // this binding's own MetaObject and the result is exposed through ErrorText.
            var variableReference = AP.Deps.MappingVariableFactory.Create(false, false, false, false, false, false, true, false);

            variableReference.SetMetaObject(connectedMappingBinding.MetaObject);
            variableReference.VariableName = connectedMappingBinding.CounterVariable;

            // When ErrorText is not empty, none of the checks below run and execution falls
            // through to the final return true.
            if (string.IsNullOrEmpty(variableReference.ErrorText))
            {
                // Catches an empty counter name on type 6, the one case where the early return did
                // not already pass an empty name. The result is a warning that the counter
                // variable is required.
                if (string.IsNullOrEmpty(connectedMappingBinding.CounterVariable) && this._validIec104Types.Contains(connectedMappingBinding.ObjectType))
                {
                    // Each failing check overwrites all four message fields and returns at once,
                    // so only the first failure in this order is reported.
                    this.FullMessage = Strings.CounterVerifier_IsRequiredFullMesssage;
                    this.ShortMessage = Strings.CounterVerifier_IsRequiredShortMesssage;
                    this.Severity = Severity.Warning;
                    this.IsDeniedSave = false;

                    return false;
                }

                // A counter variable named on any type other than 6 is flagged. For example, type
                // 3 with a counter name set fails here, before type and size are compared.
                if (!this._validIec104Types.Contains(connectedMappingBinding.ObjectType))
                {
                    this.FullMessage = Strings.CounterVerifier_Iec104TypeFullMesssage;
                    this.ShortMessage = Strings.CounterVerifier_Iec104TypeShortMesssage;
                    this.Severity = Severity.Warning;
                    this.IsDeniedSave = false;

                    return false;
                }

                // Verify that the variable for counter is of the same type as the mapping variable
                if (connectedMappingBinding.MappingVariableType != connectedMappingBinding.CounterVariableType)
                {
                    this.FullMessage = Strings.CounterVerifier_TypeFullMesssage;
                    this.ShortMessage = Strings.CounterVerifier_TypeShortMesssage;
                    this.Severity = Severity.Warning;
                    this.IsDeniedSave = false;

                    return false;
                }

                // Verify that the variable for counter have the same size as the mapping variable
                if (connectedMappingBinding.Size != connectedMappingBinding.CounterSize)
                {
                    this.FullMessage = Strings.CounterVerifier_SizeFullMesssage;
                    this.ShortMessage = Strings.CounterVerifier_SizeShortMesssage;
                    this.Severity = Severity.Warning;
                    this.IsDeniedSave = false;

                    return false;
                }
            }

            // Reached when every check passed, or when the counter name resolved with error text.
            return true;
        }
    }
}
