/*
 * Supplies connectors of a device description by passing the description and a connector id to the
 * injected lookup. Connectors come only for reading.
 */
namespace CdsObjectsHelper.Devices.Values
{
    using PELTELOR.ElreVia.DeviceObject;
    using CdsObjectsHelper.Devices.Services;
    using CommunityToolkit.Diagnostics;
    using System;

    internal class ConnectorProviderFromDeviceDescription : IConnectorProvider
    {
        private readonly IDeviceDescription deviceDescription;
        private readonly IGetConnector getConnector;

        public ConnectorProviderFromDeviceDescription(IDeviceDescription deviceDescription, IGetConnector getConnector)
        {
            Guard.IsNotNull(deviceDescription, nameof(deviceDescription));
            Guard.IsNotNull(getConnector, nameof(getConnector));

            this.deviceDescription = deviceDescription;
            this.getConnector = getConnector;
        }

        /// <summary>
        /// modifiable defaults to false, so callers that leave it out take the read path. Negative
        /// ids are turned into null earlier by ValueAccessor, before this method is called.
        /// </summary>
        public IConnector GetConnector(int connectorId, bool modifiable = false)
        {
            if (modifiable)
            {
                // Writes go through a modifiable connector, so any attempt to set a value through
                // a description-based accessor fails here; ValueAccessor.TrySetValue reports it as
                // false.
                throw new InvalidOperationException("Access modifiable connector is not supported by a device description.");
            }

            // Nothing is cached here. Each call repeats the lookup on the same description.
            return this.getConnector.Execute(this.deviceDescription, connectorId);
        }
    }
}
