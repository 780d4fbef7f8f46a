/*
 * Requires the input and output mapping variables of an events routing binding to have the same
 * type, treating BIT as BOOL. Bindings of any other class pass unchecked. On a mismatch, the
 * message, error severity and save flag are stored for the caller.
 */
using PELTELOR.ElreVia.Core.Messages;
using DeviceBinding;
using DeviceBinding.Mappings;
using DeviceBinding.Verifiers;
using Hadron;
using System;
using OEM;
using CodeBase.Mappings;

namespace Hadron.Bindings.Verifiers
{
    [AttributeUsage(AttributeTargets.Property)]
    public class EventRoutingSameTypeVerifierAttribute : Attribute, ILegacyDeviceVerifier, IDeviceMessage
    {
        public bool Verifier(IDeviceBinding deviceBinding)
        {
            string GetVariableType(IMappingVariable mappingVariable)
            {
                var mappingVariableType = mappingVariable.VariableType;
                // Only the exact uppercase BIT is mapped. So input BIT with output BOOL passes,
                // while input INT with output DINT fails, as does any difference in letter case,
                // because the comparison below is ordinal.
                if (mappingVariable.VariableType == "BIT") mappingVariableType = "BOOL";
                return mappingVariableType;
            }

            var myBinding = deviceBinding as CpuEventsRoutingBinding;

            // A null here means the binding is of another class, which counts as success.
            if(myBinding == null) return true;
            var inputType = GetVariableType(myBinding.InputMappingVariable);
            var outputType = GetVariableType(myBinding.OutputMappingVariable);

            if(inputType != outputType)
            {
                var message = Strings.EventRoutingSameTypeVerifierAttribute_Message;
                FullMessage = message;
                ShortMessage = message;
                Severity = Severity.Error;
                IsDeniedSave = false;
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
