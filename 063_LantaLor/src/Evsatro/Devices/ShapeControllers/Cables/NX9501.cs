namespace Evsatro.Devices.ShapeControllers.Cables
{
    using Evsatro.Devices.ShapeControllers.DevicesBase;

    /// <summary>
    /// The NX9501 cable of the Nexto series.
    /// </summary>
    public class NX9501 : CableBase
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
