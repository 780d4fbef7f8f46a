namespace Evsatro.Devices.Verification
{
    using System;
    using PELTELOR.ElreVia.Core.Device;

    /// <summary>
    /// A device added to or removed from the project.
    /// </summary>
    public class CommonObjectEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CommonObjectEventArgs"/> class.
        /// </summary>
        /// <param name="eventType">What happened.</param>
        /// <param name="objectId">The object guid of the device.</param>
        /// <param name="deviceIdentification">The identification of the device, or null.</param>
        public CommonObjectEventArgs(CommonEventType eventType, Guid objectId, IDeviceIdentification deviceIdentification)
        {
            this.EventType = eventType;
            this.ObjectId = objectId;
            this.DeviceIdentification = deviceIdentification;
        }

        /// <summary>
        /// Gets what happened.
        /// </summary>
        public CommonEventType EventType { get; }

        /// <summary>
        /// Gets the object guid of the device.
        /// </summary>
        public Guid ObjectId { get; }

        /// <summary>
        /// Gets the identification of the device, or null.
        /// </summary>
        public IDeviceIdentification DeviceIdentification { get; }
    }
}
