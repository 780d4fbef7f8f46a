namespace Evsatro.Devices.Redundancy
{
    using System;
    using PELTELOR.ElreVia.DeviceObject;

    /// <summary>
    /// One Ethernet port of a device, as the Redundancy Options dialog lists it.
    /// </summary>
    public class RedundancyOptionsDevice
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RedundancyOptionsDevice"/> class.
        /// </summary>
        /// <param name="portName">The port's label.</param>
        /// <param name="deviceName">The device name.</param>
        /// <param name="objectGuid">The device's object guid.</param>
        /// <param name="connector">The port's connector.</param>
        public RedundancyOptionsDevice(string portName, string deviceName, Guid objectGuid, IExplicitConnector connector)
        {
            this.PortName = portName;
            this.DeviceName = deviceName;
            this.ObjectGuid = objectGuid;
            this.Connector = connector;
        }

        /// <summary>
        /// Gets the port's label.
        /// </summary>
        public string PortName { get; }

        /// <summary>
        /// Gets the device name.
        /// </summary>
        public string DeviceName { get; }

        /// <summary>
        /// Gets the device's object guid.
        /// </summary>
        public Guid ObjectGuid { get; }

        /// <summary>
        /// Gets the port's connector.
        /// </summary>
        public IExplicitConnector Connector { get; }
    }
}
