namespace Evsatro.Devices.ShapeControllers.Racks
{
    using Evsatro.Devices.ShapeControllers.DevicesBase;

    /// <summary>
    /// The NX9010 rack of the Nexto series.
    /// </summary>
    public class NX9010 : RackBase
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
