using PELTELOR.ElreVia.DeviceObject;

namespace CdsObjectsHelper.Editors
{
    /// <summary>
    /// An editor of a device object.
    /// </summary>
    public interface IEditorDevice : IEditorObject<IDeviceObject>
    {
        IEditorDeviceConnector CreateEditorConnector(int connectorId);
    }
}
