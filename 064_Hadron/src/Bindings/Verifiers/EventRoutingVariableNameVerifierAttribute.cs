/*
 * Checks that the variable mapped on one side of a CPU event-routing binding has a size of at most
 * 1. The constructor flag chooses the input or the output mapping variable, so one attribute class
 * can guard either property. On failure the variable's name is formatted into the error message,
 * and saving stays allowed.
 */
namespace Hadron.Bindings.Verifiers
{
    using System;
    using System.Globalization;
    using DeviceBinding;
    using DeviceBinding.Mappings;
    using DeviceBinding.Verifiers;

    /// <summary>
    /// Represents a Verifier that has to be used in the class EventRoutingHADevice property declaration.
    /// The corresponding verification process will be carried out after a intervention in some field of this property
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class EventRoutingVariableNameVerifierAttribute : Attribute, ILegacyDeviceVerifier
    {
        /// <summary>
        /// True makes the check read InputMappingVariable; false makes it read
        /// OutputMappingVariable.
        /// </summary>
        public EventRoutingVariableNameVerifierAttribute(bool isInputVariable)
        {
            this.IsInputVariable = isInputVariable;
        }

        public bool IsInputVariable { get; }

        public string FullMessage { get; private set; }

        public string ShortMessage { get; private set; }

        public PELTELOR.ElreVia.Core.Messages.Severity Severity { get; private set; }

        public bool IsDeniedSave { get; private set; }

        public bool Verifier(IDeviceBinding deviceBinding)
        {
            CpuEventsRoutingBinding eventRoutingBind = deviceBinding as CpuEventsRoutingBinding;
            // Any other binding type passes at once, so nothing is reported outside event-routing
            // bindings.
            if (eventRoutingBind == null)
            {
                return true;
            }

            IMappingVariable mappingVariable = this.GetMappingVariable(eventRoutingBind);
            // Sizes 1 and 0 pass; size 2 or more fails.
            if (mappingVariable.Size > 1)
            {
                var errorMessage = string.Format(
                    CultureInfo.InvariantCulture,
                    Hadron.Strings.EventRoutingVariableNameVerifierAttribute_Message,
                    mappingVariable.VariableName);
                this.FullMessage = errorMessage;
                this.ShortMessage = errorMessage;
                this.Severity = PELTELOR.ElreVia.Core.Messages.Severity.Error;
                this.IsDeniedSave = false;
                return false;
            }
            else
            {
                return true;
            }
        }

        private IMappingVariable GetMappingVariable(CpuEventsRoutingBinding eventRoutingBind)
        {
            if (!this.IsInputVariable)
            {
                return eventRoutingBind.OutputMappingVariable;
            }

            return eventRoutingBind.InputMappingVariable;
        }
    }
}
