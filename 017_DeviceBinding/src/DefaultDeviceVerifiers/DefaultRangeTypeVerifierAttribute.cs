/*
 * An attribute for properties that checks one property of a device binding against the minimum and
 * maximum in a PropertyDescription, and reports the result through the device message properties.
 * The constructor copies the property name and the limits. Verifier finds the property by name,
 * lets a binding that implements IAllowVerifier opt out, and passes the value's string form to
 * TypeHelper.VerifyIsValidValue. On failure it fills the message, sets Error severity, denies
 * saving and returns false. These message properties are set only on failure, and a later passing
 * call does not clear them.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using PELTELOR.ElreVia.Core.Messages;
using CodeBase;
using CodeBase.Helper;
using CodeBase.Verifiers;
using DeviceBinding.Verifiers;

namespace DeviceBinding.DefaultDeviceVerifiers
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public sealed class DefaultRangeTypeVerifierAttribute : Attribute, ILegacyDeviceVerifier, IDeviceMessage
    {
        /// <summary>
        /// The description is dereferenced at once, so it must not be null.
        /// </summary>
        public DefaultRangeTypeVerifierAttribute(PropertyDescription propertyDescription)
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
            // if property not found, give up verification
              PropertyInfo property = deviceBinding.GetType().GetProperties().FirstOrDefault(
                candidate => candidate.Name == PropertyName);
            if (property != null)
            {
                // Only an explicit false skips the check. A binding without IAllowVerifier gives
                // null, and that goes on to verification just as true does.
                if ((deviceBinding as IAllowVerifier)?.AllowVerify(PropertyDescription) == false)
                {
                    return true;
                }
              var value = property.GetValue(deviceBinding, null).ToString();

              if (TypeHelper.VerifyIsValidValue(PropertyDescription, value) != VerificationsResult.NoError)
                {
                    // The format arguments are the actual value, the minimum and the maximum, in
                    // that order. MinValue and MaxValue are strings, so ToString returns them
                    // unchanged.
                    string message = string.Format(CultureInfo.InvariantCulture, Strings.DeviceDataGrid_OutOfRange, value,
                        MinValue.ToString(CultureInfo.InvariantCulture), MaxValue.ToString(CultureInfo.InvariantCulture));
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
