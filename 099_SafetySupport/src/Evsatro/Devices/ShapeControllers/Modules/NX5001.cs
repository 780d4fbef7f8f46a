namespace Evsatro.Devices.ShapeControllers.Modules
{
    using Evsatro.Devices.ShapeControllers.DevicesBase;

    /// <summary>
    /// The NX5001: the PROFIBUS DP master module.
    /// </summary>
    public class NX5001 : ModuleBase
    {
        /// <summary>
        /// The identification id of the device in the device repository.
        /// </summary>
        public const string DeviceIdentificationId = "NX5001";
    }
}
