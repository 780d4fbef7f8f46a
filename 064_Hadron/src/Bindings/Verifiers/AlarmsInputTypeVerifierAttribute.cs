using PELTELOR.ElreVia.Core.Messages;
using CodeBase.Mappings;
using DeviceBinding;
using DeviceBinding.Verifiers;
using Hadron;
using System;
using System.Linq;
using OEM;

namespace Hadron.Bindings.Verifiers
{
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class AlarmsInputTypeVerifierAttribute : Attribute, ILegacyDeviceVerifier, IDeviceMessage
    {
        /// <summary>
        /// Numeric input types the alarm accepts; the match is exact and case-sensitive.
        /// </summary>
        private readonly string[] dataType =
        {"INT","DINT","LINT","UINT","UDINT","ULINT","WORD","DWORD","LWORD","REAL","LREAL" };

        /// <summary>
        /// Verifies the data type of the input of an alarm binding.
        /// </summary>
        /// <param name="deviceBinding">Alarms binding.</param>
        /// <returns>True if verification is successful, False otherwise.</returns>
        public bool Verifier(IDeviceBinding deviceBinding)
        {
            var myBinding = deviceBinding as CpuAlarmsBinding;
            
            if (myBinding.IsInputValid && !dataType.Contains(myBinding.InputDataType))
            {
                this.FullMessage = Strings.AlarmsInputVerifier_TypeMessage;
                this.ShortMessage = Strings.AlarmsInputVerifier_TypeMessage;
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
