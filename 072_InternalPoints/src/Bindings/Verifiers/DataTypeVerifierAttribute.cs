/*
 * Checks that a CpuInternalPointsBinding's variable type is one of a fixed list of accepted names,
 * compared case-insensitively. On failure, Verifier returns false and stores an error message and
 * severity on the attribute itself for the caller to read; IsDeniedSave stays false, so the error
 * does not block saving. On success it returns true and leaves those properties unchanged from any
 * earlier call.
 */
using System;
using System.Linq;
using PELTELOR.ElreVia.Core.Messages;
using DeviceBinding;
using DeviceBinding.Verifiers;
using DeviceBinding.Mappings;

namespace InternalPoints.Bindings.Verifiers
{
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class DataTypeVerifierAttribute : Attribute, ILegacyDeviceVerifier, IDeviceMessage
    {
        string[] _acceptedTypes = { "BOOL", "BIT", "WORD", "DWORD", "LWORD", "SINT", "INT", "DINT", "LINT", "USINT", "UINT", "UDINT", "ULINT", "REAL", "LREAL", "DBP", "LibDataTypes" + "." + "DBP" };

        public string FullMessage
        {
            get;
            private set;
        }

        public string ShortMessage
        {
            get;
            private set;
        }

        public Severity Severity
        {
            get;
            private set;
        }

        public bool IsDeniedSave
        {
            get;
            private set;
        }

        public bool Verifier(IDeviceBinding deviceBinding)
        {
            CpuInternalPointsBinding IntPt = deviceBinding as CpuInternalPointsBinding;
            bool verificationPassed = true;

            // For example, a variable type of "dint" passes because the ordinal ignore-case
            // comparison matches "DINT", while "STRING" fails.
            if (!_acceptedTypes.Contains(IntPt.VariableType, StringComparer.OrdinalIgnoreCase))
            {
                FullMessage = Strings.DataTypeVerifier_Message;
                ShortMessage = Strings.DataTypeVerifier_Message;
                Severity = Severity.Error;
                IsDeniedSave = false;
                verificationPassed = false;
            }
            return verificationPassed;
        }
    }
}
