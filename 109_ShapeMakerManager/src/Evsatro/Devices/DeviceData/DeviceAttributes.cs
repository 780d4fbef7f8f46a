namespace Evsatro.Devices.DeviceData
{
    using System;

    /// <summary>
    /// Flags kept in the data of a device.
    /// </summary>
    [Flags]
    public enum DeviceAttributes
    {
        /// <summary>
        /// No flag set.
        /// </summary>
        None = 0,

        /// <summary>
        /// The device can't be deleted from the diagram.
        /// </summary>
        IsProtected = 1
    }
}
