/*
 * Reads and writes string parameter values. It adds or removes single quotes only when the
 * element's base type matches string or string(n). SetValue wraps non-empty values in quotes, and
 * GetValue takes off one pair of enclosing quotes. Elements of any other type pass through
 * unchanged. The three-argument FormatValue always returns an empty string.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Text.RegularExpressions;
using DeviceBinding.AccessProviders;

namespace DeviceBinding.DefaultAccessProviders
{
    class DefaultStringAccessProvider : IValueAccessProvider
    {
        /// <summary>
        /// Matches "string", "STRING" or "string(20)" in any case, but not "string()" or a name
        /// with a prefix or suffix.
        /// </summary>
        private static readonly Regex _expectedStringFormat = new Regex(@"^string(\(\d+\))?$", RegexOptions.IgnoreCase);

        public string FormatValue(object value)
        {
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        public string FormatValue(IDeviceEditorWrapper deviceEditor, ParameterReference paramRef, object value)
        {
            return string.Empty;
        }

        [SuppressMessage("Microsoft.Globalization", "CA1305:SpecifyIFormatProvider", Justification = "TODO: Fix and remove this when possible.")]
        [SuppressMessage("Microsoft.Globalization", "CA1304:SpecifyCultureInfo", Justification = "TODO: Fix and remove this when possible.")]
        public object GetValue(IDeviceEditorWrapper deviceEditor, ParameterReference paramRef)
        {
            var value = deviceEditor.GetDataElementValue(paramRef);
            var type = deviceEditor.GetDataElementBaseType(paramRef);
            if (_expectedStringFormat.IsMatch(type) && !string.IsNullOrEmpty(value.ToString()))
            {
                var len = value.Length;
                // Requiring a length above 1 stops a lone "'" from counting as both the opening
                // and closing quote. "'abc'" becomes "abc", while "'" is left as it is.
                if ((len > 1) && (value[0] == '\'') && (value[len - 1] == '\''))
                {
                    // Only one pair is removed, so "''x''" reads as "'x'".
                    value = value.Substring(1, len - 2);
                }
            }

            return value;
        }

        [SuppressMessage("Microsoft.Globalization", "CA1304:SpecifyCultureInfo", Justification = "TODO: Fix and remove this when possible.")]
        public void SetValue(IDeviceEditorWrapper deviceEditor, ParameterReference paramRef, object value)
        {
            var type = deviceEditor.GetDataElementBaseType(paramRef);
            // Empty values are written without quotes, so they stay as empty strings.
            if (_expectedStringFormat.IsMatch(type) && !string.IsNullOrEmpty(value.ToString()))
            {
                // Example: "abc" on a string(10) element is stored as "'abc'".
                value = "'" + value + "'";
            }
            var stringValue = Convert.ToString(value, CultureInfo.InvariantCulture);
            deviceEditor.SetDataElementValue(stringValue, paramRef);
        }
    }
}
