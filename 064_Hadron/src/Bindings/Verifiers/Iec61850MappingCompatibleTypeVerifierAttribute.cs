/*
 * Checks one side of an IEC 61850 server mapping row. The offset given to the constructor says
 * whether this attribute guards the origin or the IEC property. Verification is skipped unless
 * both mapping variables resolve without error. The origin side must have a type in a fixed table.
 * The IEC side must have a type allowed for that origin type and an access name ending in a known
 * attribute. The first failing check stores its message with error severity.
 */
using PELTELOR.ElreVia.Core.Messages;
using CodeBase.Mappings;
using DeviceBinding;
using DeviceBinding.Verifiers;
using Hadron;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace Hadron.Bindings.Verifiers
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class Iec61850MappingCompatibleTypeVerifierAttribute : Attribute, ILegacyDeviceVerifier, IDeviceMessage
    {
        /// <summary>
        /// Matches an access name with at least one character, a dot, and one of the listed
        /// attribute names at the very end, ignoring case; for example, X.Pos.stVal matches and
        /// X.Pos.q does not.
        /// </summary>
        private static readonly Regex _validAttributes = new Regex(".+?\\.(stVal|cnt|general|PhsA|PhsB|PhsC|neut|dirPhsA|dirPhsB|dirPhsC|dirNeut|f|posVal|transInd)$", RegexOptions.IgnoreCase | RegexOptions.Compiled);

        /// <summary>
        /// Offset of the property this attribute sits on, compared against the two offsets in
        /// Iec61850ServerMappingBinding.
        /// </summary>
        private short _propertyId;
        public Iec61850MappingCompatibleTypeVerifierAttribute(short propertyId)
        {
            _propertyId = propertyId;
        }

        public string FullMessage { get; private set; }

        public string ShortMessage { get; private set; }

        public Severity Severity { get; private set; }

        public bool IsDeniedSave { get; private set; }

        public bool Verifier(IDeviceBinding deviceBinding)
        {
            string errorMessage = null;

            // The binding is expected to be an Iec61850ServerMappingBinding; both mapping
            // variables are read without a null check.
            var binding = deviceBinding as Iec61850ServerMappingBinding;

            var iecVariableName = binding.Iec61850MappingVariable.AccessName;
            var iecVariableType = binding.Iec61850MappingVariable.VariableType;
            // A side counts as resolved when its access name is not blank and its mapping variable
            // reports no error text.
            var iecVariableSuccess = !string.IsNullOrWhiteSpace(iecVariableName) && string.IsNullOrWhiteSpace(binding.Iec61850MappingVariable.ErrorText);

            var originVariableName = binding.OriginMappingVariable.AccessName;
            var originVariableType = binding.OriginMappingVariable.VariableType;
            var originVariableSuccess = !string.IsNullOrWhiteSpace(originVariableName) && string.IsNullOrWhiteSpace(binding.OriginMappingVariable.ErrorText);

            if (!iecVariableSuccess || !originVariableSuccess)
            {
                // Ignore verification when there's an error while trying to get the IEC and Origin variables.
                return true;
            }

            // Any offset other than the two constants matches neither flag, so no check runs and
            // the result is success.
            var isOriginProperty = _propertyId == Iec61850ServerMappingBinding.OriginVariableNameOffSet;
            var isValidOriginType = TypesVerifier.IsOriginTypeValid(originVariableType);

            var isIecProperty = _propertyId == Iec61850ServerMappingBinding.IecVariableNameOffSet;
            var isValidCompatibleType = TypesVerifier.IsCompatibleType(iecVariableType, originVariableType);


            // The branches are exclusive. On the IEC side, an incompatible type hides a bad
            // attribute name. If the origin type is not in the table, the IEC side skips the
            // compatibility check and tests only the attribute name.
            if (isOriginProperty && !isValidOriginType)
            {
                errorMessage = string.Format(CultureInfo.InvariantCulture, Strings.MappingVerifier_OriginTypeInvalid, binding.OriginMappingVariable.VariableName, originVariableType);
            }
            else if (isIecProperty && isValidOriginType && !isValidCompatibleType)
            {
                errorMessage = string.Format(CultureInfo.InvariantCulture, Strings.MappingVerifier_IncompatibleType, iecVariableType, originVariableType);
            }
            else if (isIecProperty && !_validAttributes.IsMatch(iecVariableName))
            {
                // Getting the attribute name
                var attribute = iecVariableName.Split('.').LastOrDefault();
                errorMessage = string.Format(CultureInfo.InvariantCulture, Strings.MappingsVerifier_InvalidAttributeMessage, attribute);
            }

            if (errorMessage != null)
            {
                this.FullMessage = errorMessage;
                this.ShortMessage = errorMessage;
                this.Severity = Severity.Error;
                this.IsDeniedSave = false;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Static helper over a fixed table mapping each accepted origin type to the IEC types it
        /// may feed; the private constructor prevents instances.
        /// </summary>
        private class TypesVerifier
        {
            private static readonly IDictionary<string, string[]> _validTypes = CreateValidTypes();

            private TypesVerifier()
            {

            }

            public static bool IsCompatibleType(string iecVariableType, string originVariableType)
            {
                // Only the origin type is uppercased, so the IEC type must match an entry exactly;
                // for example, origin uint with IEC DINT passes, but origin UINT with IEC dint
                // fails.
                var key = originVariableType.ToUpperInvariant();
                if (_validTypes.ContainsKey(key) && _validTypes[key].Contains(iecVariableType))
                {
                    return true;
                }
                return false;
            }

            public static bool IsOriginTypeValid(string originVariableType)
            {
                return _validTypes.ContainsKey(originVariableType.ToUpperInvariant());
            }

            private static IDictionary<string, string[]> CreateValidTypes()
            {
                // The digital point type is defined in another library. Reading the variable returns
                // its namespace name, so using the value, we manually add it.
                var digitalPointType = "LibDataTypes.DBP".ToUpperInvariant();
                // Keys must be uppercase because lookups uppercase the origin type; a key with a
                // lowercase letter could never match.
                var validTypes = new Dictionary<string, string[]>
                {
                    { "BIT", new[] { "BOOL" } },
                    { "BOOL", new[] { "BOOL", "INT" } },
                    { "SINT", new[] { "SINT" } },
                    { "INT", new[] { "INT", "DINT", "REAL" } },
                    { "DINT", new[] { "DINT", "REAL", "IEC61850ServerXtorm.TYIEC61850_AT_INT32" } },
                    { "USINT", new[] { "USINT" } },
                    { "UINT", new[] { "DINT", "UDINT", "REAL" } },
                    { "UDINT", new[] { "UDINT", "REAL" } },
                    { "REAL", new[] { "REAL" } },
                    { digitalPointType, new[] { "INT" } }
                };
                return validTypes;
            }
        }
    }
}
