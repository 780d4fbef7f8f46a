/*
 * Stores byte values as invariant-culture decimal text in the device editor and reads them back.
 * The one-argument FormatValue produces the same text that SetValue writes. The three-argument
 * FormatValue always returns an empty string.
 */
using System.Globalization;
using DeviceBinding.AccessProviders;

namespace DeviceBinding.DefaultAccessProviders
{
    class DefaultByteAccessProvider : IValueAccessProvider
    {
        public string FormatValue(object value)
        {
            return System.Convert.ToByte(value, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
        }

        public string FormatValue(IDeviceEditorWrapper deviceEditor, ParameterReference paramRef, object value)
        {
            return string.Empty;
        }

        public object GetValue(IDeviceEditorWrapper deviceEditor, ParameterReference paramRef)
        {
            string valueString = deviceEditor.GetDataElementValue(paramRef);
            if (string.IsNullOrEmpty(valueString))
            {
                // Null or empty stored text reads as 0 instead of throwing.
                return (byte)0;
            }
            // Text outside 0 to 255, or text that is not a number, makes byte.Parse throw.
            return byte.Parse(valueString, CultureInfo.InvariantCulture);
        }

        public void SetValue(IDeviceEditorWrapper deviceEditor, ParameterReference paramRef, object value)
        {
            // Convert.ToByte throws OverflowException for values outside the byte range, such as
            // 300, so nothing is written in that case.
            var stringValue = System.Convert.ToByte(value, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
            deviceEditor.SetDataElementValue(stringValue, paramRef);
        }
    }
}
