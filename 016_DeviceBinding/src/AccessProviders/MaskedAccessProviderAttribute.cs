/*
 * Exposes the Mask bits of a numeric data element as one boolean property. GetValue tests those
 * bits; SetValue and the editor-aware FormatValue read the element's current number, set or clear
 * the Mask bits and keep every other bit, SetValue writing the result back while FormatValue only
 * returns it as text.
 */
using System;
using System.Globalization;

namespace DeviceBinding.AccessProviders
{
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class MaskedAccessProviderAttribute : Attribute, IValueAccessProvider
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MaskedAccessProviderAttribute"/> class.
        /// </summary>
        public MaskedAccessProviderAttribute(long mask)
        {
            Mask = mask;
        }

        /// <summary>
        /// Get or set the mask
        /// </summary>
        public long Mask { get; private set; }

        /// <summary>
        /// Returns an empty string; only the editor-aware overload builds the combined value.
        /// </summary>
        public string FormatValue(object value)
        {
            return string.Empty;
        }

        public string FormatValue(IDeviceEditorWrapper deviceEditor, ParameterReference paramRef, object value)
        {
            // Null converts to false; text must be a boolean word such as True, otherwise Convert
            // throws.
            bool newValue = Convert.ToBoolean(value, CultureInfo.InvariantCulture);

            // Get parameter value as a number
            long curValue;
            // Text that is not a valid long, including null or empty, counts as 0.
            curValue = long.TryParse(deviceEditor.GetDataElementValue(paramRef), out long curValueTemp) ? curValueTemp : 0;

            // Example with Mask 2: current 5 becomes 7 for true, and 7 becomes 5 for false.
            if (newValue)
            {
                return Convert.ToString(curValue | Mask, CultureInfo.InvariantCulture);
            }
            else
            {
                return Convert.ToString(curValue & ~Mask, CultureInfo.InvariantCulture);
            }
        }

        public object GetValue(IDeviceEditorWrapper deviceEditor, ParameterReference paramRef)
        {
            // Get parameter value as a number
            long curValue;
            curValue = long.TryParse(deviceEditor.GetDataElementValue(paramRef), out long curValueTemp) ? curValueTemp : 0;
            // True when any Mask bit is set, not only when all are: with Mask 6, a stored 2 reads
            // as true.
            return (curValue & Mask) != 0;
        }

        public void SetValue(IDeviceEditorWrapper deviceEditor, ParameterReference paramRef, object value)
        {
            bool newValue = Convert.ToBoolean(value, CultureInfo.InvariantCulture);

            // Get parameter value as a number
            long curValue;
            curValue = long.TryParse(deviceEditor.GetDataElementValue(paramRef), out long curValueTemp) ? curValueTemp : 0;

            if (newValue)
            {
                deviceEditor.SetDataElementValue(Convert.ToString(curValue | Mask, CultureInfo.InvariantCulture), paramRef);
            }
            else
            {
                deviceEditor.SetDataElementValue(Convert.ToString(curValue & (~Mask), CultureInfo.InvariantCulture), paramRef);
            }
        }
    }
}
