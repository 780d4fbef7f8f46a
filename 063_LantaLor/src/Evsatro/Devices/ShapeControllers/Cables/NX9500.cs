namespace Evsatro.Devices.ShapeControllers.Cables
{
    using Evsatro.Devices.ShapeControllers.DevicesBase;

    /// <summary>
    /// The NX9500 cable of the Nexto series.
    /// </summary>
    public class NX9500 : CableBase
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
