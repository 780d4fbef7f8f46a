/*
 * Reads and writes typed values of parameters on one connector. A read fetches the raw text
 * through the value accessor and parses it with the converter that the value manager gives for the
 * type. A write first reads and parses the current value, and skips the write when that value
 * already equals the new one. Otherwise it formats the new value and sets it. Strings must be
 * written through the quoted or raw variants, because the generic update methods reject string
 * values.
 */
namespace CdsObjectsHelper.Devices.Values
{
    using CommunityToolkit.Diagnostics;
    using System;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;

    internal class ValueHandler : IValueHandler
    {
        #region Fields

        /// <summary>
        /// Shared converters for the string updates. The quoted form serves the StringValue
        /// methods, and the text as given serves the RawValue methods.
        /// </summary>
        private static readonly BuiltInConverters.RawConverter RawConverter = new BuiltInConverters.RawConverter();
        private static readonly BuildInConverters.Elementaries.StringConverter StrConverter = new BuildInConverters.Elementaries.StringConverter();

        private readonly int connectorId;
        private readonly IValueAccessor valueAccessor;
        private readonly IValueManager valueManager;

        #endregion

        #region Constructor

        public ValueHandler(int connectorId, IValueAccessor valueAccessor, IValueManager valueManager)
        {
            // Negative ids are rejected here, so the accessor's negative-id shortcut is never
            // reached through this handler.
            Guard.IsGreaterThanOrEqualTo(connectorId, 0, nameof(connectorId));
            Guard.IsNotNull(valueAccessor, nameof(valueAccessor));
            Guard.IsNotNull(valueManager, nameof(valueManager));

            this.connectorId = connectorId;
            this.valueAccessor = valueAccessor;
            this.valueManager = valueManager;
        }

        #endregion

        public TValue GetValue<TValue>(long parameterId, string subElementPath = null, TValue defaultValue = default)
        {
            // A missing element and an unparsable value both give defaultValue. For example,
            // GetValue<int>(id, null, 5) on stored text abc returns 5.
            return this.TryGetValue(parameterId, subElementPath, out TValue result) ? result : defaultValue;
        }

        public bool TryGetValue<TValue>(long parameterId, string subElementPath, out TValue value)
        {
            // For a non-enum type with no registration this throws InvalidOperationException
            // before anything is read.
            var converter = this.valueManager.GetConverter<TValue>();
            var (isValidStr, isValidValue) = this.TryGetAndParseValue(converter, parameterId, subElementPath, out value);
            // Success needs both a found element and a parsed value. Any failure resets value to
            // default.
            if (!isValidStr || !isValidValue)
            {
                value = default;
                return false;
            }

            return true;
        }

        public void UpdateValue<TValue>(TValue newValue, long parameterId, string subElementPath = null)
        {
            // A string value throws here and names the string and raw variants. Other values go on
            // to the shared update path.
            this.CheckStringIsNotSupported(newValue);
            // this.TryUpdateValue binds to the public generic overload. Any false result throws
            // with the not-found message, including a write the accessor refused.
            this.UpdateValue(newValue, parameterId, subElementPath, this.TryUpdateValue);
        }

        public void UpdateStringValue(string newValue, long parameterId, string subElementPath = null)
        {
            this.UpdateValue(newValue, parameterId, subElementPath, TryUpdateStringValue);
        }

        public void UpdateRawValue(string newValue, long parameterId, string subElementPath = null)
        {
            this.UpdateValue(newValue, parameterId, subElementPath, TryUpdateRawValue);
        }

        public bool TryUpdateValue<TValue>(TValue newValue, long parameterId, string subElementPath = null)
        {
            this.CheckStringIsNotSupported(newValue);
            var converter = this.valueManager.GetConverter<TValue>();
            return this.TryUpdateValue(newValue, converter, parameterId, subElementPath);
        }

        public bool TryUpdateStringValue(string newValue, long parameterId, string subElementPath = null)
        {
            return this.TryUpdateValue(newValue, StrConverter, parameterId, subElementPath);
        }

        public bool TryUpdateRawValue(string newValue, long parameterId, string subElementPath = null)
        {
            return this.TryUpdateValue(newValue, RawConverter, parameterId, subElementPath);
        }

        private void UpdateValue<TValue>(TValue newValue, long parameterId, string subElementPath, Func<TValue, long, string, bool> tryUpdateValue)
        {
            if (!tryUpdateValue(newValue, parameterId, subElementPath))
            {
                ThrowMissingElement(parameterId, subElementPath);
            }
        }

        private bool TryUpdateValue<TValue>(TValue newValue, IValueConverter<TValue> converter, long parameterId, string subElementPath)
        {
            // A missing element returns false without writing. An unparsable current value still
            // lets the write go ahead; for example, stored abc with new int 5 writes 5.
            var (isValidStr, getValueIsSuccess) = this.TryGetAndParseValue(converter, parameterId, subElementPath, out TValue value);
            if (!getValueIsSuccess)
            {
                return false;
            }

            // Equal values skip the write and count as success. For example, writing true over
            // stored 1 does nothing, because BoolConverter reads 1 as true.
            if (isValidStr && EqualityComparer<TValue>.Default.Equals(value, newValue))
            {
                return true;
            }

            // Format gives the stored text form. For the string variant abc becomes 'abc'; the raw
            // variant keeps abc.
            string newValueStr = converter.Format(newValue);
            return this.valueAccessor.TrySetValue(newValueStr, this.connectorId, parameterId, subElementPath);
        }

        private void ThrowMissingElement(long parameterId, string subElementPath)
        {
            // Without a sub-element path the message names only the parameter; with a path it
            // names the path as well.
            throw new InvalidOperationException(string.IsNullOrWhiteSpace(subElementPath)
                ? $"Parameter '{parameterId}' was not found in connector with id '{this.connectorId}'."
                : $"Data element '{subElementPath}' was not found in parameter '{parameterId}', connector with id '{this.connectorId}'.");
        }

        /// <summary>
        /// CallerMemberName fills methodName with the public caller, UpdateValue or TryUpdateValue.
        /// The name picks the matching throwing or Try alternatives for the message.
        /// </summary>
        private void CheckStringIsNotSupported<TValue>(TValue value, [CallerMemberName] string methodName = null)
        {
            if (!(value is string))
            {
                return;
            }

            const string pattern = "The method '{0}()' does not support update string values, try use '{1}()' or '{2}()'";
            bool isPublic = methodName == nameof(UpdateValue);
            string alt1 = isPublic ? nameof(this.UpdateStringValue) : nameof(this.TryUpdateStringValue);
            string alt2 = isPublic ? nameof(this.UpdateRawValue) : nameof(this.TryUpdateRawValue);
            throw new InvalidOperationException(string.Format(pattern, methodName, alt1, alt2));
        }

        private (bool isValidStr, bool isValidValue) TryGetAndParseValue<TValue>(IValueConverter<TValue> converter, long parameterId, string subElementPath, out TValue value)
        {
            // Null here means the connector, parameter or element was not found, because
            // ValueAccessor.GetValue passes a null default.
            var resultStr = this.valueAccessor.GetValue(this.connectorId, parameterId, subElementPath);
            if (resultStr == null)
            {
                // element was not found.
                value = default;
                return (false, false);
            }

            // The two flags keep found but unparsable (false, true) apart from not found (false,
            // false), so updates can overwrite bad text but not missing elements.
            if (!converter.TryParse(resultStr, out value))
            {
                // element was found, but cannot parse value.
                value = default;
                return (false, true);
            }

            return (true, true);
        }
    }
}
