/*
 * Keeps a variable name in a data element wrapped in single quotes, and removes the quotes again
 * on read.
 */
using System;
using DeviceBinding.AccessProviders;

namespace DeviceBinding.Mappings
{
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class VariableNameAccessProviderAttribute : Attribute, IValueAccessProvider
    {
        public string FormatValue(object value)
        {
            // Null is written as an empty pair of quotes; other values use ToString, so Motor
            // becomes 'Motor'.
            object obj = value ?? string.Empty;
            return "'" + obj + "'";
        }

        public string FormatValue(IDeviceEditorWrapper deviceEditor, ParameterReference paramRef, object value)
        {
            return string.Empty;
        }

        public object GetValue(IDeviceEditorWrapper deviceEditor, ParameterReference paramRef)
        {
            string value = deviceEditor.ContainsDataElement(paramRef) ? deviceEditor.GetDataElementValue(paramRef) : string.Empty;
            // Removes every single quote, not only the outer pair; a missing element reads as an
            // empty string.
            return value.Replace("'", string.Empty);
        }

        public void SetValue(IDeviceEditorWrapper deviceEditor, ParameterReference paramRef, object value)
        {
            deviceEditor.SetDataElementValue(FormatValue(value), paramRef);
        }
    }
}
