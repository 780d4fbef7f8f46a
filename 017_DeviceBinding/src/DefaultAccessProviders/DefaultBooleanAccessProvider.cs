/*
 * Converts between booleans and the text a device editor stores for a parameter, keeping the style
 * of the text already stored there. Every method with an editor first reads the current text.
 * Numeric text leads to "1" or "0". The exact text "True" or "False" keeps that casing. Any other
 * text leads to "TRUE" or "FALSE". GetValue reads all of these forms back. The one-argument
 * FormatValue always returns an empty string.
 */
using System;
using System.Globalization;
using DeviceBinding.AccessProviders;

namespace DeviceBinding.DefaultAccessProviders
{
    class DefaultBooleanAccessProvider : IValueAccessProvider
    {

        public string FormatValue(object value)
        {
            return string.Empty;
        }

        public string FormatValue(IDeviceEditorWrapper deviceEditor, ParameterReference paramRef, object value)
        {
            string valueString = deviceEditor.GetDataElementValue(paramRef);
            // Any integer already stored, such as "0" or "7", marks the element as numeric, so the
            // result is "1" or "0" whichever number was there.
            if (int.TryParse(valueString, out var _))
            {
                if (Convert.ToBoolean(value, CultureInfo.InvariantCulture))
                    return "1";
                else
                    return "0";
            }
            string boolString = Convert.ToBoolean(value, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
            string falseString = false.ToString(CultureInfo.InvariantCulture);
            string trueString = true.ToString(CultureInfo.InvariantCulture);
            // The comparison is ordinal, so only an exact "True" or "False" keeps mixed case.
            // Stored "true", "TRUE" or an empty string all lead to the upper-case form.
            if (string.Equals(valueString, falseString, StringComparison.Ordinal)
                || string.Equals(valueString, trueString, StringComparison.Ordinal))
            {
                return boolString;
            }
            else
            {
                return boolString.ToUpperInvariant();
            }
        }

        public object GetValue(IDeviceEditorWrapper deviceEditor, ParameterReference paramRef)
        {
            string valueString = deviceEditor.GetDataElementValue(paramRef);
            // Any nonzero integer reads as true, so "2" gives true and "0" gives false.
            if (int.TryParse(valueString, out var intValue))
            {
                return intValue != 0;
            }
            else if (string.IsNullOrEmpty(valueString))
            {
                return false;
            }
            // bool.Parse ignores case, so "TRUE" and "true" both work; any other text throws
            // FormatException.
            return bool.Parse(valueString);
        }

        public void SetValue(IDeviceEditorWrapper deviceEditor, ParameterReference paramRef, object value)
        {
            string valueString = deviceEditor.GetDataElementValue(paramRef);
            // Applies the same style rules as the three-argument FormatValue, but writes the
            // result into the editor instead of returning it.
            if (int.TryParse(valueString, out var _))
            {
                if (Convert.ToBoolean(value, CultureInfo.InvariantCulture))
                    deviceEditor.SetDataElementValue("1", paramRef);
                else
                    deviceEditor.SetDataElementValue("0", paramRef);
                return;
            }
            string boolString = Convert.ToBoolean(value, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
            string falseString = false.ToString(CultureInfo.InvariantCulture);
            string trueString = true.ToString(CultureInfo.InvariantCulture);
            if (string.Equals(valueString, falseString, StringComparison.Ordinal)
                || string.Equals(valueString, trueString, StringComparison.Ordinal))
            {
                deviceEditor.SetDataElementValue(boolString, paramRef);
            }
            else
            {
                deviceEditor.SetDataElementValue(boolString.ToUpperInvariant(), paramRef);
            }
        }
    }
}
