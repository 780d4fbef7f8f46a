/*
 * Checks a CPU alarm setpoint entered as text, which may be either a numeric literal or a variable
 * whose data type and size suit the alarm input. A numeric setpoint is rewritten in invariant form
 * and passes without the type and size checks. Any failure fills the message properties with an
 * error that still allows saving.
 */
namespace Hadron.Bindings.Verifiers
{
    using System;
    using System.Globalization;
    using System.Linq;
    using System.Text.RegularExpressions;
    using DeviceBinding;
    using DeviceBinding.Verifiers;

    [AttributeUsage(AttributeTargets.Property)]
    public sealed class AlarmsSetpointVerifierAttribute : Attribute, ILegacyDeviceVerifier
    {
        /// <summary>
        /// Data types accepted for a non-numeric setpoint; Contains compares exactly and
        /// case-sensitively, so "int" fails, and so does BOOL because it is not listed.
        /// </summary>
        private readonly string[] dataType = { "INT", "DINT", "LINT", "UINT", "UDINT", "ULINT", "WORD", "DWORD", "LWORD", "REAL", "LREAL" };
        /// <summary>
        /// Signed decimal with an optional fraction and exponent; digits are required after any
        /// dot, so ".5" and "5e2" match but "5." does not.
        /// </summary>
        private readonly Regex _validNumber = new Regex("^[-+]?[0-9]*\\.?[0-9]+([eE][-+]?[0-9]+)?$", RegexOptions.None);

        public AlarmsSetpointVerifierAttribute()
        {
        }

        public string FullMessage { get; private set; }

        public string ShortMessage { get; private set; }

        public PELTELOR.ElreVia.Core.Messages.Severity Severity { get; private set; }

        public bool IsDeniedSave { get; private set; }

        public bool Verifier(IDeviceBinding deviceBinding)
        {
            var binding = deviceBinding as CpuAlarmsBinding;

            if (this._validNumber.IsMatch(binding.Setpoint))
            {
                double value = 0d;
                // Reached only for text that already matches the pattern, so a false result comes
                // from TryParse rejecting the value itself.
                if (!double.TryParse(binding.Setpoint, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
                {
                    this.FullMessage = Hadron.Strings.AlarmsSetpointVerifier_NumericLimitsMessage;
                    this.ShortMessage = Hadron.Strings.AlarmsSetpointVerifier_NumericLimitsMessage;
                    this.Severity = PELTELOR.ElreVia.Core.Messages.Severity.Error;
                    this.IsDeniedSave = false;
                    return false;
                }
                else
                {
                    // Stores the canonical invariant form; "+1.50" becomes "1.5" and "5e2" becomes
                    // "500".
                    binding.Setpoint = value.ToString(CultureInfo.InvariantCulture);
                    return true;
                }
            }

            if (!this.dataType.Contains(binding.SetpointDataType))
            {
                this.FullMessage = Hadron.Strings.AlarmsSetpointVerifier_TypesMessage;
                this.ShortMessage = Hadron.Strings.AlarmsSetpointVerifier_TypesMessage;
                this.Severity = PELTELOR.ElreVia.Core.Messages.Severity.Error;
                this.IsDeniedSave = false;
                return false;
            }

            // The setpoint passes when its size equals the input size or is 1; with InputSize 4,
            // sizes 4 and 1 pass and size 2 fails.
            if (!binding.SetpointSize.Equals(binding.InputSize) && binding.SetpointSize != 1)
            {
                this.FullMessage = Hadron.Strings.AlarmsSetpointVerifier_SizeMessage;
                this.ShortMessage = Hadron.Strings.AlarmsSetpointVerifier_SizeMessage;
                this.Severity = PELTELOR.ElreVia.Core.Messages.Severity.Error;
                this.IsDeniedSave = false;
                return false;
            }
            else
            {
                return true;
            }
        }
    }
}
