namespace Dnp3.Server.Bindings.Verifiers
{
    using System;
    using CodeBase;
    using DeviceBinding;
    using Strings = Dnp3.Server.Strings;
    using Dnp3.Common.Verifiers;
    using MessageStorage = PELTELOR.ElreVia.Core.Messages;

    /// <summary>
    /// Provides the verification code for the given static object types.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class StaticObjectVerifierAttribute : DnpObjectVerifierAttribute
    {
        /// <summary>
        /// Init the attribute.
        /// </summary>
        public StaticObjectVerifierAttribute()
        {
            // Builds the qualified name LibDataTypes.DBP so a DBP type written with its library
            // prefix gets the same constraint as plain DBP.
            var dbp = string.Join(".", "LibDataTypes", "DBP");
            // Key is the mapping variable type name, value lists the static group variations
            // allowed for it, encoded as group times 100 plus variation.
            this.AddConstraint("BOOL", new[] { 101, 102, 1001, 1002 });
            this.AddConstraint("BIT", new[] { 101, 102, 1001, 1002 });
            this.AddConstraint("DBP", new[] { 301, 302, 1001, 1002 });
            this.AddConstraint(dbp, new[] { 301, 302, 1001, 1002 });
            this.AddConstraint("UINT", new[] { 2002, 2006, 2102, 2110 });
            this.AddConstraint("UDINT", new[] { 2001, 2005, 2101, 2109 });
            this.AddConstraint("INT", new[] { 3002, 3004, 4002 });
            this.AddConstraint("DINT", new[] { 3001, 3003, 4001 });
            this.AddConstraint("REAL", new[] { 3005, 4003 });
        }

        /// <summary>
        /// Dnp3 Object variable verifier for the static types.
        /// </summary>
        /// <param name="deviceBinding">Binding of the specific device.</param>
        /// <returns>It's true if at any moment there are no verification errors.</returns>
        public override bool Verifier(IDeviceBinding deviceBinding)
        {
            var binding = deviceBinding as ClientConnectedMappingBinding;
            var mappingVariableType = binding.MappingVariableType;
            var staticGroup = binding.StaticGroupDefaultVariation;

            var verifier = base.Verifier(mappingVariableType, staticGroup, Strings.StaticObjectVerifier_FullMessage, Strings.StaticObjectVerifier_ShortMessage);

            // Only plain DBP gets the extra library check, and only after the group check passed;
            // the qualified name skips it.
            if (verifier && string.Equals(mappingVariableType, "DBP", StringComparison.OrdinalIgnoreCase))
            {
                return this.VerifierDbp(binding.AccessName);
            }

            return verifier;
        }

        /// <summary>
        /// Dnp3 Object variable verifier for the DBP static types.
        /// </summary>
        /// <param name="variableAccessName">Variable Access name.</param>
        /// <returns>It's true if at any moment there are no verification errors.</returns>
        private bool VerifierDbp(string variableAccessName)
        {
            // A DBP variable passes only when its access name resolves to the library data type.
            if (CommonCode.IsLibDataTypeDbpVariable(variableAccessName))
            {
                return true;
            }

            this.FullMessage = Strings.DbpVerifier_FullMessage;
            this.ShortMessage = Strings.DbpVerifier_ShortMessage;
            this.Severity = MessageStorage.Severity.Error;
            this.IsDeniedSave = false;
            return false;
        }
    }
}
