/*
 * Checks that both the input and the output mapping variable of an events routing binding have a
 * type from a fixed accepted list, ignoring letter case. For a binding of another class, or a
 * missing mapping variable, the type stays null. Null is not in the list, so that case fails. On
 * failure, the message, error severity and save flag are stored for the caller.
 */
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
    internal class EventRoutingDataTypeVerifier : Attribute, ILegacyDeviceVerifier, IDeviceMessage
    {
        /// <summary>
        /// The empty string is accepted, so a variable whose type reads as empty passes; DBP is
        /// listed both bare and with its library prefix.
        /// </summary>
        private readonly string[] _acceptedTypes =
        {
            "",
            "BOOL",
            "BIT",
            "WORD",
            "DWORD",
            "LWORD",
            "SINT",
            "INT",
            "DINT",
            "LINT",
            "USINT",
            "UINT",
            "UDINT",
            "ULINT",
            "REAL",
            "LREAL",
            "DBP",
            "LibDataTypes.DBP"
        };

        public string FullMessage { get; private set; }
        public string ShortMessage { get; private set; }
        public Severity Severity { get; private set; }
        public bool IsDeniedSave { get; private set; }

        public bool Verifier(IDeviceBinding deviceBinding)
        {
            string outputVariableType = null;
            string inputVariableType = null;

            // Both pattern tests match the same class; the ?. leaves a type null when its mapping
            // variable is missing.
            if (deviceBinding is CpuEventsRoutingBinding cpuBindingIn)
            {
                inputVariableType = cpuBindingIn.InputMappingVariable?.VariableType;
            }
            if (deviceBinding is CpuEventsRoutingBinding cpuBindingOut)
            {
                outputVariableType = cpuBindingOut.OutputMappingVariable?.VariableType;
            }

            // Either side outside the list fails; for example, input INT with output STRING fails,
            // while input bit with output Word passes.
            if (!_acceptedTypes.Contains(outputVariableType, StringComparer.OrdinalIgnoreCase) ||
                !_acceptedTypes.Contains(inputVariableType, StringComparer.OrdinalIgnoreCase))
            {
                FullMessage = Strings.DataTypeVerifier_Message;
                ShortMessage = Strings.DataTypeVerifier_Message;
                Severity = Severity.Error;
                IsDeniedSave = false;
                return false;
            }

            return true;
        }
    }
}
