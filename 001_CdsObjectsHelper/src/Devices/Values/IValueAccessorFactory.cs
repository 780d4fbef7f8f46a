/*
 * Creates a value accessor from either an editor device or a device description.
 */
namespace CdsObjectsHelper.Devices.Values
{
    using PELTELOR.ElreVia.DeviceObject;

    using CdsObjectsHelper.Editors;

    public interface IValueAccessorFactory
    {
        IValueAccessor Create(IEditorDevice editor);

        IValueAccessor Create(IDeviceDescription deviceDescription);
    }
}
