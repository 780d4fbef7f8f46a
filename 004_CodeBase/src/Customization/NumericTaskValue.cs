/*
 * Wraps one optional OEM numeric setting as a long, exposing its default, its accepted discrete
 * values and its inclusive ranges, and checks candidate values against them. The raw text is split
 * once by SplittedOemValues at construction, and ValidValues re-parses the discrete values on
 * every read. When the OEM element is absent, HasValue is false and every check passes.
 */
using System;
using System.Globalization;
using System.Linq;
using CodeBase.Customization.Serializable;
using CodeBase.Helper;

namespace CodeBase.Customization
{
    public class NumericTaskValue : ITaskValue<long>
    {
        private OemValue _value;
        private SplittedOemValues _acceptedValues;

        internal NumericTaskValue(OemValue value)
        {
            // An absent element is replaced by an empty OemValue so later reads of Default and
            // Value need no null checks.
            if (value == null)
            {
                HasValue = false;
                value = new OemValue();
            }
            else
            {
                HasValue = true;
            }

            _value = value;
            _acceptedValues = new SplittedOemValues(_value.Value);
        }

        public long DefaultValue
        {
            get
            {
                // If readonly, return the first valid value.
                if (this.IsReadOnly)
                {
                    return ValidValues[0];
                }

                // After the read-only case, the Default attribute wins, then the first listed
                // value, then the minimum of the first range, then 0. For example, text that
                // yields only a range 5..20 gives a default of 5.
                if (!string.IsNullOrEmpty(_value.Default))
                {
                    return this.Convert(_value.Default);
                }

                if (_acceptedValues.Values.Length > 0)
                {
                    return ValidValues[0];
                }

                if (_acceptedValues.Ranges.Length > 0)
                {
                    return _acceptedValues.Ranges[0].MinimumValue;
                }

                return 0;
            }
        }

        public long[] ValidValues => this._acceptedValues.Values.Select(val => this.Convert(val)).ToArray();

        public Range[] ValidRanges => this._acceptedValues.Ranges;

        public bool IsReadOnly => this._acceptedValues.IsReadOnly;

        public bool HasValue { get; private set; }

        public long Convert(string value)
        {
            // Null or empty text converts to 0 rather than failing.
            if (string.IsNullOrEmpty(value))
            {
                return 0;
            }

            // Parsing uses the current culture. Text such as "12a" throws ArgumentException.
            if (long.TryParse(value, out var result))
            {
                return result;
            }

            throw new ArgumentException(
                    string.Format(
                        CultureInfo.InvariantCulture,
                        "The value {0} isn't a numeric.",
                        value));
        }

        public bool ValidadeValue(string value)
        {
            if (!HasValue)
            {
                return true;
            }

            // A conversion failure is reported as invalid instead of propagating.
            try
            {
                long longVal = Convert(value);
                return ValidadeValue(longVal);
            }
            catch (ArgumentException)
            {
                return false;
            }
        }

        public bool ValidadeValue(long value)
        {
            if (!HasValue)
            {
                return true;
            }

            // Empty value list in OEM means any value is valid.
            bool validVal = this.ValidValues.Length == 0 && this.ValidRanges.Length == 0;

            if (!validVal)
            {
                // Discrete values are checked first, then ranges with inclusive bounds. For a
                // range 1..10, both 1 and 10 pass and 11 fails.
                validVal = this.ValidValues.Contains(value);
            }

            if (!validVal)
            {
                validVal = this.ValidRanges.Any(range => value >= range.MinimumValue && value <= range.MaximumValue);
            }

            return validVal;
        }
    }
}
