using System;
using DeviceBinding;
using DeviceBinding.Verifiers;
using PELTELOR.ElreVia.Core.Messages;
using CodeBase.Mappings;
using Hadron;


namespace Hadron.Bindings.Verifiers
{
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class EngMinVerifierAttribute : Attribute, ILegacyDeviceVerifier, IDeviceMessage
    {
        /// <summary>
        /// Verifies the engineering device binding properties of an ADC channel.
        /// </summary>
        /// <param name="deviceBinding">Engineering device binding.</param>
        /// <returns>True if verification is successful, False otherwise.</returns>
        public bool Verifier(IDeviceBinding deviceBinding)
        {
            // Equal minimum and maximum pass; only a minimum above the maximum fails.
            var myBinding = deviceBinding as CpuEngineeringBinding;

            if (myBinding.EngMin > myBinding.EngMax)
            {
                this.FullMessage = Strings.EngMinVerifierAttribute_Message;
                this.ShortMessage = Strings.EngMinVerifierAttribute_Message;
                this.Severity = Severity.Error;
                this.IsDeniedSave = false;
                return false;
            }

            return true;
        }

        /// <summary>
        /// gets the full message.
        /// </summary>
        public string FullMessage
        { get; private set; }

        /// <summary>
        /// gets the short message.
        /// </summary>
        public string ShortMessage
        { get; private set; }

        /// <summary>
        /// gets the verification severity.
        /// </summary>
        public Severity Severity
        { get; private set; }
        public bool IsDeniedSave
        { get; private set; }
    }
}
