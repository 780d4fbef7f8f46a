/*
 * Immutable device verification message holding a severity, a save-denial flag and full and short
 * texts, both of which must be non-null; PositionalMessage and PropertyMessage extend it with
 * location data.
 */
using CommunityToolkit.Diagnostics;
using PELTELOR.ElreVia.Core.Messages;

namespace DeviceBinding.Verifiers
{
    internal class DeviceMessage : IDeviceMessage
    {
        /// <summary>
        /// Shorthand for a message that does not deny saving.
        /// </summary>
        public DeviceMessage(Severity severity, string fullMessage, string shortMessage)
            : this(severity, isDeniedSave: false, fullMessage, shortMessage)
        {
        }

        public DeviceMessage(Severity severity, bool isDeniedSave, string fullMessage, string shortMessage)
        {
            // Checks
            Guard.IsNotNull(fullMessage, nameof(fullMessage));
            Guard.IsNotNull(shortMessage, nameof(shortMessage));

            Severity = severity;
            IsDeniedSave = isDeniedSave;
            FullMessage = fullMessage;
            ShortMessage = shortMessage;
        }

        public string FullMessage { get; }

        public string ShortMessage { get; }

        public Severity Severity { get; }

        public bool IsDeniedSave { get; }
    }
}
