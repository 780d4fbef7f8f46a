/*
 * Creates an editor device connector for one connector id of an editor device.
 */
namespace CdsObjectsHelper.Editors
{
    public interface IEditorDeviceConnectorFactory
    {
        IEditorDeviceConnector Create(IEditorDevice editor, int connectorId);
    }
}
