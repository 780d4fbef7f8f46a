/*
 * Extends the value access contract with a call that writes a whole object to a parameter through
 * an editor.
 */
namespace DeviceBinding.AccessProviders
{
    using DeviceBinding.ParameterBinding;

    public interface IValueAccessProviderEx : IValueAccessProvider
    {
        void SetObjectValue(IDeviceEditorWrapper deviceEditor, ParameterReference paramRef, object toObject);
    }
}
