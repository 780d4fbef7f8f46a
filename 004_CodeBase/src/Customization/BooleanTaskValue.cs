/*
 * Wraps a task value whose text holds a boolean default and a set of accepted values. A null value
 * becomes an empty one with HasValue false, and then both ValidadeValue overloads accept anything.
 * Otherwise validation parses the text with bool.TryParse and checks membership in ValidValues.
 * ValidValues holds only the first accepted value when that set is read-only, and both booleans
 * otherwise.
 */
using CodeBase.Customization.Serializable;
using CodeBase.Helper;
using System;
using System.Globalization;
using System.Linq;

namespace CodeBase.Customization
{
    public class BooleanTaskValue : ITaskValue<bool>
    {
        private OemValue _value;
        public bool DefaultValue
        {
            get
            {
                // Read-only takes precedence over the stored default: with accepted values fixed
                // to "False", this returns false even if the default says true.
                if (IsReadOnly)
                    return ValidValues[0];

                if (!string.IsNullOrEmpty(_value.Default))
                    return Convert(_value.Default);

                return ValidValues.Length == 0 ? false : ValidValues[0];
            }
        }
        public bool[] ValidValues
        {
            get
            {
                if (_acceptedValues.IsReadOnly)
                    return new bool[] { Convert(_acceptedValues.Values[0]) };
                return new bool[] { true, false };
            }
        }
        public bool IsReadOnly => _acceptedValues.IsReadOnly;
        public bool HasValue { get; private set; }
        private SplittedOemValues _acceptedValues;

        public BooleanTaskValue(OemValue value)
        {
            if (value == null)
            {
                HasValue = false;
                value = new OemValue();
            }
            else
                HasValue = true;

            _value = value;
            _acceptedValues = new SplittedOemValues(_value.Value);
        }
        public bool Convert(string value)
        {
            // bool.TryParse ignores case, so "TRUE" parses; any other text raises
            // ArgumentException, which the string overload of ValidadeValue turns into false.
            if (!bool.TryParse(value, out bool boolValue))
                throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "The value {0} isn't a boolean.", value));

            return boolValue;
        }
        public bool ValidadeValue(string value)
        {
            if (!HasValue)
                return true;

            try
            {
                var boolValue = Convert(value);
                return ValidadeValue(boolValue);
            }
            catch (ArgumentException)
            {
                return false;
            }
        }
        public bool ValidadeValue(bool value)
        {
            if (!HasValue)
                return true;

            return ValidValues.Contains(value);
        }
    }
}
