/*
 * Checks that the deadband type of a client mapping fits its static object group. The group is the
 * default variation divided by 100, and a variation of 0 skips every check. Group 20 rejects the
 * Integrated type, and any group other than 20 or 30 requires the Disabled type, while group 30
 * accepts any type. Each failure sets an error message and returns false.
 */
using System;
using System.Globalization;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using DeviceBinding;
using DeviceBinding.Verifiers;

namespace Dnp3.Server.Bindings.Verifiers {
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class DeadBandTypeVerifierAttribute : Attribute, ILegacyDeviceVerifier {
        public DeadBandTypeVerifierAttribute() {
        }

        #region IDeviceMessage Members
        /// <inheritdoc />
        public string FullMessage { get; private set; }

        /// <inheritdoc />
        public string ShortMessage { get; private set; }

        /// <inheritdoc />
        public Severity Severity { get; private set; }

        /// <inheritdoc />
        public bool IsDeniedSave { get; private set; }

        /// <inheritdoc />
        public bool Verifier(IDeviceBinding deviceBinding) {
            var clientConnectedMapping = (deviceBinding as ClientConnectedMappingBinding);

            // For example, 2001 gives 20, so Integrated fails; 3005 gives 30 and passes with any
            // type; 1002 gives 10 and must be Disabled.
            var static_var_int = (clientConnectedMapping.StaticGroupDefaultVariation / 100);

            // Only checked when the variation is not the default one
            if (clientConnectedMapping.StaticGroupDefaultVariation != 0) {
                if (static_var_int == 20 && clientConnectedMapping.DeadBandType == Dnp3DeadBandType.Integrated) {
                    this.FullMessage = string.Format(CultureInfo.InvariantCulture, Strings.DeadBandTypeVerifier_CantBeIntegratedFullMessage);
                    this.ShortMessage = string.Format(CultureInfo.InvariantCulture, Strings.DeadBandTypeVerifier_CantBeIntegratedShortMessage);
                    this.Severity = Severity.Error;

                    return false;
                }

                // Only groups 20 and 30 may carry a deadband; every other non-zero variation must
                // leave it Disabled.
                if (static_var_int != 20 && static_var_int != 30) {
                    if (clientConnectedMapping.DeadBandType != Dnp3DeadBandType.Disabled) {
                        this.FullMessage = string.Format(CultureInfo.InvariantCulture, Strings.DeadBandTypeVerifier_MustBeDisabledFullMessage);
                        this.ShortMessage = string.Format(CultureInfo.InvariantCulture, Strings.DeadBandTypeVerifier_MustBeDisabledShortMessage);
                        this.Severity = Severity.Error;

                        return false;
                    }
                }
            }
            return true;
        }
        #endregion
    }
}
