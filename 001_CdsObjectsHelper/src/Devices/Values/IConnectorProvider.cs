/*
 * Returns a connector by its id, with an optional modifiable flag.
 */
namespace CdsObjectsHelper.Devices.Values
{
    using PELTELOR.ElreVia.DeviceObject;

    public interface IConnectorProvider
    {
        IConnector GetConnector(int connectorId, bool modifiable = false);
    }
}
