/*
 * Property attribute that reads a data element's value through the device editor as returned and
 * writes any value back as an invariant-culture string.
 */
using System;
using System.Globalization;

namespace DeviceBinding.AccessProviders
{
    [AttributeUsage(AttributeTargets.Property)]
    public class IPAddressAccessProviderAttribute : Attribute, IValueAccessProvider
    {
        public string FormatValue(object value)
        {
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The editor-aware overload always returns an empty string; only the single-argument
        /// overload turns a value into text.
        /// </summary>
        public string FormatValue(IDeviceEditorWrapper deviceEditor, ParameterReference paramRef, object value)
        {
            return string.Empty;
        }

        public object GetValue(IDeviceEditorWrapper deviceEditor, ParameterReference paramRef)
        {
            return deviceEditor.GetDataElementValue(paramRef);
        }

        public void SetValue(IDeviceEditorWrapper deviceEditor, ParameterReference paramRef, object value)
        {
            deviceEditor.SetDataElementValue(Convert.ToString(value, CultureInfo.InvariantCulture), paramRef);
        }
    }
}
