using System;
using System.Linq;
using DeviceBinding;
using DeviceBinding.Verifiers;
using PELTELOR.ElreVia.Core.Messages;
using Hadron;
using CodeBase.Mappings;


namespace Hadron.Bindings.Verifiers
{
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class InputDataTypeVerifierAttribute : Attribute, ILegacyDeviceVerifier, IDeviceMessage
    {
        /// <summary>
        /// Accepted ADC input types; the match is exact and case-sensitive.
        /// </summary>
        private readonly string[] dataType = new string[] { "INT", "DINT", "UINT", "UDINT", "WORD", "DWORD" };

        /// <summary>
        /// Verifies the data type of the input of an ADC channel.
        /// </summary>
        /// <param name="deviceBinding">Engineering device binding.</param>
        /// <returns>True if verification is successful, False otherwise.</returns>
        public bool Verifier(IDeviceBinding deviceBinding)
        {
            var myBinding = deviceBinding as CpuEngineeringBinding;

            if (myBinding.IsInputValid && !dataType.Contains(myBinding.InputDataType))
            {
                this.FullMessage = Strings.InputDataTypeVerifierAttribute_Message;
                this.ShortMessage = Strings.InputDataTypeVerifierAttribute_Message;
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
