/*
 * Supplies connectors of a device being edited. It first fetches the device object from the
 * editor, then looks up the connector by id on that object.
 */
namespace CdsObjectsHelper.Devices.Values
{
    using PELTELOR.ElreVia.DeviceObject;
    using CdsObjectsHelper.Devices.Services;
    using CdsObjectsHelper.Editors;
    using CommunityToolkit.Diagnostics;

    internal class ConnectorProviderFromEditorDevice : IConnectorProvider
    {
        private readonly IEditorDevice editor;
        private readonly IGetConnector getConnector;

        public ConnectorProviderFromEditorDevice(IEditorDevice editor, IGetConnector getConnector)
        {
            Guard.IsNotNull(editor, nameof(editor));
            Guard.IsNotNull(getConnector, nameof(getConnector));

            this.editor = editor;
            this.getConnector = getConnector;
        }

        public IConnector GetConnector(int connectorId, bool modifiable = false)
        {
            // The editor must also implement IEditorObject<IDeviceObject>, or this cast throws
            // InvalidCastException. The modifiable flag goes through, so writes receive an
            // editable object.
            var deviceObject = ((IEditorObject<IDeviceObject>)this.editor).GetObject(modifiable);
            return this.getConnector.Execute(deviceObject, connectorId);
        }
    }
}
