/*
 * For object types 7, 8 and 9, requires LongPulse to be at least ShortPulse; every other type
 * passes without a check. A failure returns false with a warning that does not deny saving, and
 * the full-message text is used for the short message as well.
 */
namespace Iec104.Server.Bindings.Verifiers
{
    using System;
    using System.Linq;
    using PELTELOR.ElreVia.Core.Messages;
    using DeviceBinding;
    using DeviceBinding.Mappings;
    using DeviceBinding.Verifiers;
    using Strings = Iec104.Server.Strings;

    /// <summary>
    /// Check verifier for LongPulse
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class LongPulseVerifierAttribute : Attribute, ILegacyDeviceVerifier, IDeviceMessage
    {
        /// <summary>
        /// This array are valid IEC104 types for LongPulse.
        /// </summary>
        private readonly int[] _validIec104Types = new[]
        {
            7,
            8,
            9,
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
            var connectedMappingBinding = deviceBinding as ClientConnectedMappingBinding;
            // For example, with type 8, LongPulse 500 and ShortPulse 200 pass, and equal values
            // also pass, while LongPulse 100 against ShortPulse 200 fails.
            if (this._validIec104Types.Contains(connectedMappingBinding.ObjectType))
            {
                if (connectedMappingBinding.LongPulse >= connectedMappingBinding.ShortPulse)
                {
                    return true;
                }

                this.FullMessage = Strings.LongPulseVerifier_FullMessage;
                this.ShortMessage = Strings.LongPulseVerifier_FullMessage;
                this.Severity = Severity.Warning;
                this.IsDeniedSave = false;

                return false;
            }

            // Types outside 7, 8 and 9 have no pulse rule in this verifier.
            return true;
        }
    }
}
