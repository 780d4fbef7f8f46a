namespace Evsatro.Devices.ShapeControllers.Racks
{
    using Evsatro.Devices.ShapeControllers.DevicesBase;

    /// <summary>
    /// The NX9020 rack of the Nexto series.
    /// </summary>
    public class NX9020 : RackBase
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
