namespace Evsatro.Devices.Verification
{
    /// <summary>
    /// The project events the devices are verified on.
    /// </summary>
    public enum CommonEventType
    {
        /// <summary>
        /// A device was added.
        /// </summary>
        DeviceAdd,

        /// <summary>
        /// A device was removed.
        /// </summary>
        DeviceRemove
    }
}
