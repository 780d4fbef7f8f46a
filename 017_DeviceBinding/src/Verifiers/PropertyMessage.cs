/*
 * Device message tied to a named property, for messages without an explicit position;
 * DeviceMasterVerifier locates it through the property binding of that name. The name must be
 * non-null, and the short constructor does not deny saving.
 */
using CommunityToolkit.Diagnostics;
using PELTELOR.ElreVia.Core.Messages;

namespace DeviceBinding.Verifiers
{
    internal class PropertyMessage : DeviceMessage, IPropertyMessage
    {
        public PropertyMessage(string propertyName, Severity severity, string fullMessage, string shortMessage) : this(propertyName, severity, isDeniedSave: false, fullMessage, shortMessage)
        {
        }

        public PropertyMessage(string propertyName, Severity severity, bool isDeniedSave, string fullMessage, string shortMessage) : base(severity, isDeniedSave, fullMessage, shortMessage)
        {
            Guard.IsNotNull(propertyName, nameof(propertyName));

            PropertyName = propertyName;
        }

        public string PropertyName { get; }
    }
}
