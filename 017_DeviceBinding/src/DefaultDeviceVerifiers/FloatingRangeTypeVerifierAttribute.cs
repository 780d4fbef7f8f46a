/*
 * An attribute for properties that checks a binding property against the minimum and maximum in a
 * PropertyDescription, and exposes the outcome as a device message. It works like the default
 * range verifier, but it has no IAllowVerifier check, so every binding that has the named property
 * is checked. On failure it sets the message text, Error severity and IsDeniedSave, and returns
 * false. These properties are not reset when a later check passes.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using PELTELOR.ElreVia.Core.Messages;
using CodeBase;
using CodeBase.Helper;
using CodeBase.Verifiers;
using DeviceBinding.AccessProviders;
using DeviceBinding.Verifiers;

namespace DeviceBinding.DefaultDeviceVerifiers
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public sealed class FloatingRangeTypeVerifierAttribute : Attribute, ILegacyDeviceVerifier, IDeviceMessage
    {
        /// <summary>
        /// The description is dereferenced at once, so it must not be null.
        /// </summary>
        public FloatingRangeTypeVerifierAttribute(PropertyDescription propertyDescription)
        {
            PropertyDescription = propertyDescription;
            PropertyName = PropertyDescription.PropertyName;
            MinValue = PropertyDescription.MinValue;
            MaxValue = PropertyDescription.MaxValue;
        }

        public PropertyDescription PropertyDescription { get; private set; }

        public string PropertyName { get; private set; }

        public string MinValue { get; private set; }

        public string MaxValue { get; private set; }

        public string FullMessage { get; private set; }

        public string ShortMessage { get; private set; }

        public Severity Severity { get; private set; }

        public bool IsDeniedSave { get; private set; }

        public bool Verifier(IDeviceBinding deviceBinding)
        {
            Type bindingType = deviceBinding.GetType();
            // if property not found, give up verification
              PropertyInfo property = bindingType.GetProperties().FirstOrDefault(
                candidate => candidate.Name == PropertyName);
            if (property != null)
            {
                // The value's own ToString result is the text that VerifyIsValidValue checks and
                // that appears in the message.
                var value = property.GetValue(deviceBinding, null).ToString();
                if (TypeHelper.VerifyIsValidValue(PropertyDescription, value) != VerificationsResult.NoError)
                {
                    // The message is built from the value, the minimum and the maximum, and is
                    // used as both the full and the short message.
                    var message = string.Format(CultureInfo.InvariantCulture,
                        Strings.DeviceDataGrid_OutOfRange, value,
                        MinValue.ToString(CultureInfo.InvariantCulture),
                        MaxValue.ToString(CultureInfo.InvariantCulture));
                    FullMessage = message;
                    ShortMessage = message;
                    Severity = Severity.Error;
                    IsDeniedSave = true;
                    return false;
                }
            }
            return true;
        }
    }
}
