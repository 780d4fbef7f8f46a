/*
 * Stores float values as invariant-culture text in the device editor and parses them back. The
 * one-argument FormatValue matches the text SetValue writes. The three-argument FormatValue always
 * returns an empty string.
 */
using System.Globalization;
using DeviceBinding.AccessProviders;

namespace DeviceBinding.DefaultAccessProviders
{
    class DefaultSingleAccessProvider : IValueAccessProvider
    {
        public string FormatValue(object value)
        {
            // "G9" gives nine significant digits, which is enough for any float to round-trip. For
            // example, 0.1f becomes "0.100000001".
            return System.Convert.ToSingle(value, CultureInfo.InvariantCulture).ToString("G9", CultureInfo.InvariantCulture);
        }

        public string FormatValue(IDeviceEditorWrapper deviceEditor, ParameterReference paramRef, object value)
        {
            return string.Empty;
        }

        public object GetValue(IDeviceEditorWrapper deviceEditor, ParameterReference paramRef)
        {
            // No empty check is made here, so null or empty stored text throws instead of reading
            // as 0.
            return float.Parse(deviceEditor.GetDataElementValue(paramRef), CultureInfo.InvariantCulture);
        }

        public void SetValue(IDeviceEditorWrapper deviceEditor, ParameterReference paramRef, object value)
        {
            var stringValue = System.Convert.ToSingle(value, CultureInfo.InvariantCulture).ToString("G9", CultureInfo.InvariantCulture);
            deviceEditor.SetDataElementValue(stringValue, paramRef);
        }
    }
}
