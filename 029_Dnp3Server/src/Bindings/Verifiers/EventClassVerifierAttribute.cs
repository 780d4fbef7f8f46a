namespace Dnp3.Server.Bindings.Verifiers
{
    using System;
    using System.Globalization;
    using System.Linq;
    using CodeBaseUI.Grid;
    using DeviceBinding;
    using Strings = Dnp3.Server.Strings;
    using DeviceBinding.Verifiers;
    using MessageStorage = PELTELOR.ElreVia.Core.Messages;

    /// <summary>
    /// Device verifier of the dnp3 event class variable.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class EventClassVerifierAttribute : Attribute, ILegacyDeviceVerifier, IDeviceMessage
    {
        /// <summary>
        /// Output mappings have a static group variable..
        /// </summary>
        private static readonly int[] _outputStaticGroups = { 10, 40 };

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
        /// Gets the Severity type.
        /// </summary>
        /// <value>The Severity type.</value>
        public MessageStorage.Severity Severity { get; private set; }

        /// <summary>
        ///  Indicates whether the message avoids saving.
        /// </summary>
        /// <value>Indicator condition.</value>
        public bool IsDeniedSave { get; private set; }

        /// <summary>
        /// Event class verifier.
        /// </summary>
        /// <param name="deviceBinding">Binding of the specific device.</param>
        /// <returns>It's true if at any moment there are no verification errors.</returns>
        public bool Verifier(IDeviceBinding deviceBinding)
        {
            // Values are group times 100 plus variation, so integer division by 100 yields the
            // object group, for example 3202 becomes 32 and 0 stays 0.
            var binding = deviceBinding as ClientConnectedMappingBinding;
            var staticGroup = binding.StaticGroupDefaultVariation / 100;
            var eventGroup = binding.EventGroupDefaultVariation / 100;

            // Reads the localized description of the current enum member for the messages; this
            // throws if a member lacks DescriptionLocalizedAttribute.
            var className = (binding.EventClass
                .GetType()
                .GetField(binding.EventClass.ToString())
                .GetCustomAttributes(typeof(DescriptionLocalizedAttribute), false)[0] as DescriptionLocalizedAttribute)
                .Description;

            // Zero means no event object is configured for this mapping.
            if (eventGroup == 0)
            {
                // Without an event group, input groups must stay in class 0; only the output
                // groups 10 and 40 may use NoClass0.
                if (!_outputStaticGroups.Contains(staticGroup) && binding.EventClass == Dnp3EventClass.NoClass0)
                {
                    this.FullMessage = string.Format(CultureInfo.InvariantCulture, Strings.EventClassVerifier_NoClassToInputFullMessage, className);
                    this.ShortMessage = string.Format(CultureInfo.InvariantCulture, Strings.EventClassVerifier_NoClassToInputShortMessage, className);
                    this.Severity = MessageStorage.Severity.Error;
                    return false;
                }

                // Classes 1 to 3 need an event object, so without one only Class0 or NoClass0 are
                // accepted.
                if (binding.EventClass != Dnp3EventClass.Class0 && binding.EventClass != Dnp3EventClass.NoClass0)
                {
                    this.FullMessage = string.Format(CultureInfo.InvariantCulture, Strings.EventClassVerifier_NoEventGroupShortMessage, className);
                    this.ShortMessage = string.Format(CultureInfo.InvariantCulture, Strings.EventClassVerifier_NoEventGroupShortMessage, className);
                    this.Severity = MessageStorage.Severity.Error;
                    return false;
                }
            }
            else
            {
                // With an event object the point cannot be removed from class 0 through NoClass0.
                if (binding.EventClass == Dnp3EventClass.NoClass0)
                {
                    this.FullMessage = string.Format(CultureInfo.InvariantCulture, Strings.EventClassVerifier_InvalidEventGroupFullMessage, className, eventGroup);
                    this.ShortMessage = string.Format(CultureInfo.InvariantCulture, Strings.EventClassVerifier_InvalidEventGroupShortMessage, className, eventGroup);
                    this.Severity = MessageStorage.Severity.Error;
                    return false;
                }
            }

            return true;
        }
    }
}
