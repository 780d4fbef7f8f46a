namespace Evsatro.Devices.DeviceData.DevicesBase
{
    using System;

    /// <summary>
    /// The data of a cable: the devices and ports at its two ends.
    /// </summary>
    [Serializable]
    public class CableDataBase : DeviceDataBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CableDataBase"/> class.
        /// </summary>
        public CableDataBase()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CableDataBase"/> class.
        /// </summary>
        /// <param name="uniqueId">Device unique id</param>
        /// <param name="configuration">Configuration class this device belongs to</param>
        public CableDataBase(Guid uniqueId, Configuration configuration) :
            base(uniqueId, configuration)
        {
        }

        /// <summary>
        /// Gets or sets the device at the start of the cable.
        /// </summary>
        public Guid FromDeviceGuid { get; set; }

        /// <summary>
        /// Gets or sets the device at the end of the cable.
        /// </summary>
        public Guid ToDeviceGuid { get; set; }

        /// <summary>
        /// Gets or sets the port of the device at the start.
        /// </summary>
        public byte FromDevicePort { get; set; }

        /// <summary>
        /// Gets or sets the port of the device at the end.
        /// </summary>
        public byte ToDevicePort { get; set; }
    }
}
