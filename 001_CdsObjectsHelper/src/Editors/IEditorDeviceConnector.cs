using PELTELOR.ElreVia.DeviceObject;

namespace CdsObjectsHelper.Editors
{
    /// <summary>
    /// A connector of a device open in an editor.
    /// </summary>
    public interface IEditorDeviceConnector
    {
        IParameter GetParameter(long parameterId, bool modifiable = false);
    }
}
