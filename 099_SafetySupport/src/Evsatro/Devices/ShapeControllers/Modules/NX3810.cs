namespace Evsatro.Devices.ShapeControllers.Modules
{
    using Evsatro.Devices.ShapeControllers.DevicesBase;

    /// <summary>
    /// The NX3810: the safety CPU (the safety master module).
    /// </summary>
    public class NX3810 : ModuleBase
    {
        /// <summary>
        /// The identification id of the device in the device repository.
        /// </summary>
        public const string DeviceIdentificationId = "NX3810";
    }
}
