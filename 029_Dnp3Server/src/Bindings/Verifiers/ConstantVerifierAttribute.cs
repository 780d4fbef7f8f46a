/*
 * Restricts which DNP3 static object groups a client mapping may use when its value variable is a
 * constant. Verifier derives the group from StaticGroupDefaultVariation. It fails with an error
 * message only when the variable is constant and the group is outside the accepted list;
 * non-constant variables always pass.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using DeviceBinding;
using DeviceBinding.Mappings;
using DeviceBinding.Verifiers;

namespace Dnp3.Server.Bindings.Verifiers {
    /// <summary>
    /// Verifier for AnalogInput and Counter
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    [Obsolete("Refactory requested. Use 'CodeBase.Verifiers.ConstantVerifierAttribute' instead of this.")]
    public sealed class ConstantVerifierAttribute : Attribute, ILegacyDeviceVerifier {
        /// <inheritdoc />
        public string FullMessage { get; private set; }

        /// <inheritdoc />
        public string ShortMessage { get; private set; }

        /// <inheritdoc />
        public Severity Severity { get; private set; }

        /// <inheritdoc />
        public bool IsDeniedSave { get; private set; }

        /// <summary>
        /// Groups allowed for constant value variables, compared against the hundreds part of the
        /// default variation.
        /// </summary>
        [SuppressMessage("Microsoft.StyleCop.CSharp.NamingRules", "SA1311:StaticReadonlyFieldsMustBeginWithUpperCaseLetter", Justification = "TODO: Fix and remove this when possible.")]
        private static readonly int[] acceptedGroups = { 1, 3, 20, 30 };

        /// <inheritdoc />
        public bool Verifier(IDeviceBinding deviceBinding) {
            var binding = (ClientConnectedMappingBinding)deviceBinding;
            // Integer division by 100 keeps the hundreds and above: 3002 gives 30, which is
            // accepted, while 1002 gives 10, which fails when the variable is constant.
            int groupNumber = binding.StaticGroupDefaultVariation / 100;

            if (binding.MappingVariable.IsConstant(VarConstant.Value)) {
                if (!acceptedGroups.Contains(groupNumber)) {
                    this.FullMessage = string.Format(CultureInfo.InvariantCulture, Strings.ConstantVerifier_FullMessage, binding.ValueVariable, groupNumber);
                    this.ShortMessage = string.Format(CultureInfo.InvariantCulture, Strings.ConstantVerifier_ShortMessage, groupNumber);
                    this.Severity = Severity.Error;

                    return false;
                }
            }

            return true;
        }
    }
}
