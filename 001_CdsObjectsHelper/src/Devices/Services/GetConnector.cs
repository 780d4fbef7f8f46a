/*
 * Finds a connector by numeric id in a device description, a device object or a connector
 * collection. The first two overloads unwrap their connector collection and delegate to the third.
 */
namespace CdsObjectsHelper.Devices.Services
{
    using PELTELOR.ElreVia;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.DeviceObject;

    [TypeGuid("{EA847B57-BA23-4E43-AD58-F67061F2480C}")]
    internal class GetConnector
        : IGetConnector
    {
        public IConnector Execute(IDeviceDescription deviceDescription, int connectorId)
        {
            // Null input at any level gives null rather than an exception, so callers must check
            // the result.
            if (deviceDescription == null)
            {
                return null;
            }

            return this.Execute(deviceDescription.Connectors, connectorId);
        }

        public IConnector Execute(IDeviceObject deviceObject, int connectorId)
        {
            if (deviceObject == null)
            {
                return null;
            }

            return this.Execute(deviceObject.Connectors, connectorId);
        }

        public IConnector Execute(IConnectorCollection connectors, int connectorId)
        {
            if (connectors == null)
            {
                return null;
            }

            // Linear scan. With duplicate ids the first one in enumeration order wins, and no
            // match returns null.
            foreach (IConnector connector in connectors)
            {
                if (connector.ConnectorId == connectorId)
                {
                    return connector;
                }
            }

            return null;
        }
    }
}
