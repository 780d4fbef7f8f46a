namespace CodeBase.Verifiers
{
    using System;
    using System.Globalization;
    using System.Linq;
    using System.Reflection;
    using Strings = CodeBase.Strings;
    using DeviceBinding;
    using DeviceBinding.Verifiers;
    using PELTELOR.ElreVia.Core.Messages;

    /// <summary>
    /// Represents an attribute that adds a range verification to an integer property.
    /// This verification should be applied to properties of DataTypes,.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class RangeIntVerifierAttribute : Attribute, ILegacyDeviceVerifier, IDeviceMessage
    {
        /// <summary>
        /// Initializes the RangeIntVerifierAttribute with the property name and the allowed range.
        /// </summary>
        /// <param name="propertyName">Name of the property to be verified.</param>
        /// <param name="minValue">Minimun Value.</param>
        /// <param name="maxValue">Maximum Value.</param>
        public RangeIntVerifierAttribute(string propertyName, int minValue, int maxValue)
        {
            this.PropertyName = propertyName;
            this.MinValue = minValue;
            this.MaxValue = maxValue;
        }

        /// <summary>
        /// Gets the name of the property to be verified.
        /// </summary>
        public string PropertyName
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the min value to be verified.
        /// </summary>
        public int MinValue
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the max to be verified.
        /// </summary>
        public int MaxValue
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets detailed description of iec-check error. This message is shown in iec-check dialog.
        /// </summary>
        public string FullMessage
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets short error message. This message is shown in error list.
        /// If no short message is given, here default must be returned.
        /// </summary>
        public string ShortMessage
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets severity that will be used when saving.
        /// </summary>
        public Severity Severity
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets a value indicating whether this error will be used when saving.
        /// </summary>
        public bool IsDeniedSave
        {
            get;
            private set;
        }

        /// <summary>
        /// Method to verify if the integer value of a property is in range.
        /// </summary>
        /// <param name="deviceBinding">The binding object.</param>
        /// <returns>When verification is passed <c>true</c>, otherwise <c>false</c>.</returns>
        public bool Verifier(IDeviceBinding deviceBinding)
        {
            // The property is found by exact, case-sensitive name, and the first match wins.
            var propertyInfo = deviceBinding.GetType().GetProperties().FirstOrDefault(property => property.Name == this.PropertyName);

            if (propertyInfo != null)
            {
                // The value goes through ToString and back, so any property whose text parses as
                // an int is accepted. A null value throws here.
                var valueToBeverified = propertyInfo.GetValue(deviceBinding, null).ToString();
                int valueAsInteger;

                if (!int.TryParse(valueToBeverified, out valueAsInteger))
                {
                    throw new ArgumentException("This verifier show be used only in int properties.");
                }

                // Both bounds are inclusive. With MinValue 1 and MaxValue 10, the values 1 and 10
                // pass and 11 fails.
                if (valueAsInteger < this.MinValue || valueAsInteger > this.MaxValue)
                {
                    var error = string.Format(
                        CultureInfo.InvariantCulture,
                        Strings.DeviceDataGrid_OutOfRange,
                        valueToBeverified,
                        this.MinValue,
                        this.MaxValue);

                    this.FullMessage = error;
                    this.ShortMessage = error;
                    this.Severity = Severity.Error;
                    // An out-of-range value always blocks saving, unlike the IP verifier's last
                    // check.
                    this.IsDeniedSave = true;

                    return false;
                }
            }
            else
            {
                throw new ArgumentException("The propertyName parameter shoud match the name of the range int property to be verified.");
            }

            return true;
        }
    }
}
