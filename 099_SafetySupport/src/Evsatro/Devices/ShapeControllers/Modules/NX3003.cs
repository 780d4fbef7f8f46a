namespace Evsatro.Devices.ShapeControllers.Modules
{
    using Evsatro.Devices.ShapeControllers.DevicesBase;

    /// <summary>
    /// The NX3003: a compact CPU of the Nexto series.
    /// </summary>
    public class NX3003 : ModuleBase
    {
        /// <summary>
        /// The identification id of the device in the device repository.
        /// </summary>
        public const string DeviceIdentificationId = "NX3003";
    }
}
