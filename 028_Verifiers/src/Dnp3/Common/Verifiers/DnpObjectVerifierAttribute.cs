/*
 * Base attribute for device checks: subclasses register the allowed codes for each value string
 * through AddConstraint, then implement the public Verifier by calling a protected Verifier
 * overload. A failed check stores formatted messages and Error severity on the instance, to be
 * read afterwards. A passed check leaves any earlier messages untouched.
 */
using DeviceBinding;
using DeviceBinding.Verifiers;
using System;
using System.Globalization;
using System.Linq;

namespace Dnp3.Common.Verifiers
{
    public abstract class DnpObjectVerifierAttribute : Attribute, ILegacyDeviceVerifier, IDeviceMessage
    {
        private DnpObjectConstraints _dnpObjectConstraints;
        public string FullMessage { get; protected set; }
        public string ShortMessage { get; protected set; }

        public PELTELOR.ElreVia.Core.Messages.Severity Severity { get; protected set; }
        public bool IsDeniedSave { get; protected set; }

        protected DnpObjectVerifierAttribute()
        {
            _dnpObjectConstraints = new DnpObjectConstraints();
        }

        public abstract bool Verifier(IDeviceBinding deviceBinding);

        protected bool Verifier(string value, Enum dnpObject, string fullMessageText, string shortMessageText)
        {
            // For an int-backed enum, GetHashCode gives its numeric value, so this matches codes
            // added through the Enum overload of AddConstraint.
            return Verifier(value, dnpObject.GetHashCode(), fullMessageText, shortMessageText);
        }

        protected bool Verifier(string value, int dnpObject, string fullMessageText, string shortMessageText)
        {
            // A null value counts as valid and sets no message.
            if (value == null)
            {
                return true;
            }

            if (!_dnpObjectConstraints.Valid(value, dnpObject))
            {
                // The message text is a format string whose {0} receives the rejected value.
                FullMessage = string.Format(CultureInfo.InvariantCulture, fullMessageText, value);
                ShortMessage = string.Format(CultureInfo.InvariantCulture, shortMessageText, value);
                Severity = PELTELOR.ElreVia.Core.Messages.Severity.Error;
                // Failures are reported as errors without denying the save.
                IsDeniedSave = false;

                return false;
            }
            return true;
        }

        protected void AddConstraint(string value, params int[] groupVariations)
        {
            _dnpObjectConstraints.AddConstraint(value, groupVariations);
        }

        protected void AddConstraint(string value, params Enum[] groupVariations)
        {
            var _groupVariations = groupVariations.Select(gV => gV.GetHashCode()).ToArray();
            _dnpObjectConstraints.AddConstraint(value, _groupVariations);
        }
    }
}
