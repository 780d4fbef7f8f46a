/*
 * Declares how a value bound to a device parameter is formatted as text, read and written, either
 * alone or through a device editor for one parameter reference.
 */
namespace DeviceBinding.AccessProviders
{
    using DeviceBinding.ParameterBinding;

    public interface IValueAccessProvider
    {
        string FormatValue(object value);

        string FormatValue(IDeviceEditorWrapper deviceEditor, ParameterReference paramRef, object value);

        object GetValue(IDeviceEditorWrapper deviceEditor, ParameterReference paramRef);

        void SetValue(IDeviceEditorWrapper deviceEditor, ParameterReference paramRef, object value);
    }
}
