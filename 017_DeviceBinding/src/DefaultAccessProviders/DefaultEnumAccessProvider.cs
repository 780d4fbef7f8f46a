/*
 * Stores enum-like values as invariant-culture Int32 decimal text in the device editor and reads
 * them back as int. The one-argument FormatValue matches the text SetValue writes. The
 * three-argument FormatValue always returns an empty string.
 */
using System.Globalization;
using DeviceBinding.AccessProviders;

namespace DeviceBinding.DefaultAccessProviders
{
    class DefaultEnumAccessProvider : IValueAccessProvider
    {
        public string FormatValue(object value)
        {
            return System.Convert.ToInt32(value, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
        }

        public string FormatValue(IDeviceEditorWrapper deviceEditor, ParameterReference paramRef, object value)
        {
            return string.Empty;
        }

        public object GetValue(IDeviceEditorWrapper deviceEditor, ParameterReference paramRef)
        {
            string valueString = deviceEditor.GetDataElementValue(paramRef);
            // Null or empty text reads as 0. Any other text must parse as an int, or int.Parse
            // throws.
            return !string.IsNullOrEmpty(valueString) ? int.Parse(valueString, CultureInfo.InvariantCulture) : 0;
        }

        public void SetValue(IDeviceEditorWrapper deviceEditor, ParameterReference paramRef, object value)
        {
            var stringValue = System.Convert.ToInt32(value, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
            deviceEditor.SetDataElementValue(stringValue, paramRef);
        }
    }
}
