namespace Evsatro.Devices.ShapeControllers.Cables
{
    using Evsatro.Devices.ShapeControllers.DevicesBase;

    /// <summary>
    /// The AL2317 cable of the Nexto series.
    /// </summary>
    public class AL2317 : CableBase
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
