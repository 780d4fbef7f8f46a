using PELTELOR.ElreVia.DeviceObject;

namespace CdsObjectsHelper.Devices.Services
{
    /// <summary>
    /// Finds a connector by its id.
    /// </summary>
    public interface IGetConnector
    {
        IConnector Execute(IDeviceDescription deviceDescription, int connectorId);

        IConnector Execute(IDeviceObject deviceObject, int connectorId);

        IConnector Execute(IConnectorCollection connectors, int connectorId);
    }
}
