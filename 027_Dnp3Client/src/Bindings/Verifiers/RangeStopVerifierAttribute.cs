/*
 * Rejects a custom request whose Range qualifier has a start above its stop. On failure Verifier
 * fills the message properties with the same text and marks the result as an error before
 * returning false.
 */
using PELTELOR.ElreVia.Core.Messages;
using DeviceBinding;
using DeviceBinding.Verifiers;
using System;

namespace Dnp3.Client.Bindings.Verifiers
{
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class RangeStopVerifierAttribute : Attribute, ILegacyDeviceVerifier, IDeviceMessage
    {
        public string FullMessage { get; private set; }
        public string ShortMessage { get; private set; }
        public bool IsDeniedSave { get; private set; }
        public Severity Severity { get; private set; }

        public bool Verifier(IDeviceBinding deviceBinding)
        {
            OutstationCustomRequestBinding customReq = deviceBinding as OutstationCustomRequestBinding;
            // Count and All requests pass regardless of Start and Stop; equal bounds pass too, so
            // start 5 to stop 5 is accepted while 6 to 5 fails.
            if (customReq.Qualifier == Dnp3Qualifier.Range && customReq.Start > customReq.Stop)
            {
                FullMessage = Strings.RangeStopVerifier_Message;
                ShortMessage = Strings.RangeStopVerifier_Message;
                IsDeniedSave = false;
                Severity = Severity.Error;
                return false;
            }
            return true;
        }
    }
}
