/*
 * Checks that a mapped variable's data type is allowed in the static group chosen for it. The
 * constructor lists, per type name, the permitted group numbers. Verifier hands the binding's type
 * and group to the base verifier; when that passes and the type is plain DBP, it also requires the
 * variable to come from the library type and sets its own error message otherwise.
 */
using PELTELOR.ElreVia.Core;
using CodeBase;
using DeviceBinding;
using Dnp3.Common;
using Dnp3.Common.Verifiers;
using System;
using System.Windows.Forms;

namespace Dnp3.Client.Bindings.Verifiers
{
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class StaticObjectVerifierAttribute : DnpObjectVerifierAttribute
    {
        public StaticObjectVerifierAttribute()
            : base()
        {
            // Builds the key "LibDataTypes.DBP" so the qualified library type name gets the same
            // groups 3 and 10 as plain DBP.
            string lib = string.Join(".", "LibDataTypes", "DBP");
            base.AddConstraint("BOOL", new int[] { 1, 10 });
            base.AddConstraint("BIT", new int[] { 1 });
            base.AddConstraint("DBP", new int[] { 3, 10 });
            base.AddConstraint(lib, new int[] { 3, 10 });
            base.AddConstraint("UDINT", new int[] { 20, 21 });
            // INT, DINT and REAL share groups 30 and 40, while UDINT is limited to 20 and 21.
            base.AddConstraint("INT", new int[] { 30, 40 });
            base.AddConstraint("DINT", new int[] { 30, 40 });
            base.AddConstraint("REAL", new int[] { 30, 40 });
        }

        public override bool Verifier(IDeviceBinding deviceBinding)
        {
            OutstationMappingBinding mappingBinding = deviceBinding as OutstationMappingBinding;
            string mappingVariableType = mappingBinding.MappingVariableType;
            int staticGroup = mappingBinding.StaticGroup;
            bool result = base.Verifier(mappingVariableType, staticGroup, Strings.StaticObjectVerifier_FullMessage, Strings.StaticObjectVerifier_ShortMessage);
            // Only the plain "DBP" name, compared case-insensitively, triggers the extra check;
            // the qualified library key skips it, and a failed base check returns false without
            // it.
            if (result && string.Equals(mappingVariableType, "DBP", StringComparison.OrdinalIgnoreCase))
            {
                return VerifierDbp(mappingBinding.AccessName);
            }
            return result;
        }

        /// <summary>
        /// Passes when CommonCode recognizes the access name as a library DBP variable; otherwise
        /// replaces both messages with the not-from-library text at error severity.
        /// </summary>
        private bool VerifierDbp(string variableAccessName)
        {
            if (CommonCode.IsLibDataTypeDbpVariable(variableAccessName))
            {
                return true;
            }
            FullMessage = Strings.StaticObjectVerifierAttribute_DnpIsNotFromLib;
            ShortMessage = Strings.StaticObjectVerifierAttribute_DnpIsNotFromLib;
            Severity = PELTELOR.ElreVia.Core.Messages.Severity.Error;
            IsDeniedSave = false;
            return false;
        }
    }
}
