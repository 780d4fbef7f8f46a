using PELTELOR.ElreVia.DeviceObject;
using CdsObjectsHelper.Editors;

namespace CdsObjectsHelper.Devices.Values
{
    /// <summary>
    /// Creates value handlers for a connector of an edited device or of a device description.
    /// </summary>
    public interface IValueHandlerFactory
    {
        IValueHandler Create(IEditorDevice editor, int connectorId);

        IValueHandler Create(IDeviceDescription deviceDescription, int connectorId);
    }
}
