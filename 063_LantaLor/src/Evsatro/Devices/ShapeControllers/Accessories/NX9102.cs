namespace Evsatro.Devices.ShapeControllers.Accessories
{
    using Evsatro.Devices.ShapeControllers.DevicesBase;

    /// <summary>
    /// The NX9102 accessory of the Nexto series.
    /// </summary>
    public class NX9102 : ModuleBase
    {
        /// <summary>
        /// Gets the family of the Nexto devices.
        /// </summary>
        public override int Family
        {
            get { return DeviceCategories.NextoFamilyId; }
        }
    }
}
