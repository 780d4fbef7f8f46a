/*
 * Checks a mapping binding's dead band variable. When one is named, the object type must be 3, 4
 * or 5, and the variable must match the mapping variable in type and in size. An empty dead band
 * name passes at once, and the checks run only when a temporary mapping variable resolves the name
 * with empty ErrorText. A failure returns false with a warning that does not deny saving, and only
 * the first failing check is reported.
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
    /// Check verifier for deadBand.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class DeadBandVerifierAttribute : Attribute, ILegacyDeviceVerifier, IDeviceMessage
    {
        /// <summary>
        /// This array are valid IEC104 types for deadBand.
        /// </summary>
        private readonly int[] _validIec104Types = new[]
        {
            3,
            4,
            5,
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
            // Dead band fields are read directly from ClientConnectedMappingBinding.
            var connectedMappingBinding = deviceBinding as ClientConnectedMappingBinding;

            // Unlike the counter check, no object type requires a dead band variable here, so an
            // empty name returns true.
            if (string.IsNullOrEmpty(connectedMappingBinding.DeadBandVariable))
            {
                return true;
            }

            // A new reference resolves the dead band name against the binding's MetaObject, and
            // its ErrorText decides whether any later check runs.
            var variableReference = AP.Deps.MappingVariableFactory.Create(false, false, false, false, false, false, true, false);

            variableReference.SetMetaObject(connectedMappingBinding.MetaObject);
            variableReference.VariableName = connectedMappingBinding.DeadBandVariable;

            // When ErrorText is not empty, the checks are skipped and the method returns true.
            if (string.IsNullOrEmpty(variableReference.ErrorText))
            {
                // For example, type 7 with a dead band variable named fails here, before type or
                // size is compared.
                if (!this._validIec104Types.Contains(connectedMappingBinding.ObjectType))
                {
                    // All four message fields are set together on each failure, so a caller that
                    // receives false reads a matching message and severity.
                    this.FullMessage = Strings.DeadBandVerifier_Iec104TypeFullMesssage;
                    this.ShortMessage = Strings.DeadBandVerifier_Iec104TypeShortMesssage;
                    this.Severity = Severity.Warning;
                    this.IsDeniedSave = false;

                    return false;
                }

                // Verify that the variable for dead band is of the same type as the mapping variable
                if (connectedMappingBinding.MappingVariableType != connectedMappingBinding.DeadBandVariableType)
                {
                    this.FullMessage = Strings.DeadBandVerifier_TypeFullMesssage;
                    this.ShortMessage = Strings.DeadBandVerifier_TypeShortMesssage;
                    this.Severity = Severity.Warning;
                    this.IsDeniedSave = false;

                    return false;
                }

                // Verify that the variable for dead band have the same size as the mapping variable
                if (connectedMappingBinding.Size != connectedMappingBinding.DeadBandSize)
                {
                    this.FullMessage = Strings.DeadBandVerifier_SizeFullMesssage;
                    this.ShortMessage = Strings.DeadBandVerifier_SizeShortMesssage;
                    this.Severity = Severity.Warning;
                    this.IsDeniedSave = false;

                    return false;
                }
            }

            // Reached when all three checks pass, or when the name resolved with error text.
            return true;
        }
    }
}
