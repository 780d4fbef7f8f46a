using System;
using PELTELOR.ElreVia.DeviceObject;

namespace CdsObjectsHelper.Editors
{
    /// <summary>
    /// An editor of a device object, whose connectors open through the editor device connector
    /// factory.
    /// </summary>
    internal class EditorDevice : EditorObject<IDeviceObject>, IEditorDevice
    {
        public EditorDevice(int projectHandle, Guid objectGuid)
            : base(projectHandle, objectGuid)
        {
        }

        public IEditorDeviceConnector CreateEditorConnector(int connectorId)
        {
            return AP.Deps.EditorDeviceConnectorFactory.Create(this, connectorId);
        }
    }
}
