namespace Evsatro.Devices.ShapeControllers.Modules
{
    using Evsatro.Devices.ShapeControllers.DevicesBase;

    /// <summary>
    /// The NX4010 bus expansion module of the Nexto series.
    /// </summary>
    public class NX4010 : ModuleBase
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
