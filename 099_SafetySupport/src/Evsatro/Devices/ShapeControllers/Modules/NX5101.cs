namespace Evsatro.Devices.ShapeControllers.Modules
{
    using Evsatro.Devices.ShapeControllers.DevicesBase;

    /// <summary>
    /// The NX5101: a PROFIBUS DP module.
    /// </summary>
    public class NX5101 : ModuleBase
    {
        /// <summary>
        /// The identification id of the device in the device repository.
        /// </summary>
        public const string DeviceIdentificationId = "NX5101";
    }
}
