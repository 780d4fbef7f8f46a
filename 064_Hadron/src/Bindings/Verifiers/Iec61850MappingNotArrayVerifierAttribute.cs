/*
 * Rejects an array mapping variable on an IEC 61850 server mapping binding. SetPropertyInfo must
 * run before Verifier to name the property to check. The mapping variable for that property is
 * looked up through MappingVariableNameVerifierAttribute.GetMappingVariable. On failure, the
 * message naming the variable is stored with error severity.
 */
using PELTELOR.ElreVia.Core.Messages;
using CodeBase.Mappings;
using DeviceBinding;
using DeviceBinding.Mappings;
using DeviceBinding.Mappings.Verifiers;
using DeviceBinding.Verifiers;
using Hadron;
using System;
using System.Globalization;
using System.Reflection;

namespace Hadron.Bindings.Verifiers
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
	public class Iec61850MappingNotArrayVerifierAttribute : Attribute, ILegacyPropertyVerifier, ILegacyDeviceVerifier, IDeviceMessage
	{
        public string FullMessage { get; private set; }

        public string ShortMessage { get; private set; }

        public Severity Severity { get; private set; }
        public bool IsDeniedSave { get; private set; }

        public bool Verifier(IDeviceBinding deviceBinding)
        {
            // The binding is cast to Iec61850ServerMappingBinding and passed with the stored
            // property info; the result is used without a null check.
            var variable = MappingVariableNameVerifierAttribute.GetMappingVariable(deviceBinding as Iec61850ServerMappingBinding, _propertyInfo);
            // Any dimension count above zero fails, so even a one-dimensional array is rejected.
            if (variable.Dimension > 0)
            {
                var invalidMessage = string.Format(CultureInfo.InvariantCulture, Strings.Iec61850MappingNotArrayVerifierAttribute_CanNotBeArray, variable.VariableName);
                FullMessage = invalidMessage;
                ShortMessage = invalidMessage;
                Severity = Severity.Error;
                IsDeniedSave = false;
                return false;
            }

            return true;
        }

        private PropertyInfo _propertyInfo;

        /// <summary>
        /// Stores the property this attribute is placed on; Verifier relies on it being set first.
        /// </summary>
        public void SetPropertyInfo(PropertyInfo propertyInfo)
        {
            _propertyInfo = propertyInfo;
        }
    }
}
