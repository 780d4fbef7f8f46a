/*
 * Stores Int32 values as invariant-culture decimal text in the device editor and parses them back.
 * The one-argument FormatValue matches what SetValue writes. The three-argument FormatValue always
 * returns an empty string.
 */
using System.Globalization;
using DeviceBinding.AccessProviders;

namespace DeviceBinding.DefaultAccessProviders
{
    class DefaultInt32AccessProvider : IValueAccessProvider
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
            // No empty check is made here, so null or empty stored text throws, unlike in the byte
            // and enum providers.
            return int.Parse(deviceEditor.GetDataElementValue(paramRef), CultureInfo.InvariantCulture);
        }

        public void SetValue(IDeviceEditorWrapper deviceEditor, ParameterReference paramRef, object value)
        {
            var stringValue = System.Convert.ToInt32(value, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
            deviceEditor.SetDataElementValue(stringValue, paramRef);
        }
    }
}
