namespace Evsatro.Devices.Configurations.Helpers
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using PELTELOR.ElreVia.DeviceObject;

    /// <summary>
    /// Finds the Ethernet ports of a device.
    /// </summary>
    public static class EthernetHelper
    {
        /// <summary>
        /// Gets the device's explicit connectors whose interface is Ethernet.
        /// </summary>
        public static IEnumerable<IExplicitConnector> EthernetConnectors(IDeviceObject device)
        {
            if (device?.Connectors == null)
            {
                return Enumerable.Empty<IExplicitConnector>();
            }

            return device.Connectors.OfType<IExplicitConnector>().Where(connector => connector.Interface != null && connector.Interface.IndexOf("Ethernet", StringComparison.OrdinalIgnoreCase) >= 0).ToList();
        }
    }
}
