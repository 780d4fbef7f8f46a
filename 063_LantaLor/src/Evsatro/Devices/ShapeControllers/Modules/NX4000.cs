namespace Evsatro.Devices.ShapeControllers.Modules
{
    using System;
    using Evsatro.Devices.DeviceData.Modules;
    using Evsatro.Devices.ShapeControllers.DevicesBase;

    /// <summary>
    /// The NX4000 bus expansion module of the Nexto series.
    /// </summary>
    public class NX4000 : ModuleBase
    {
        /// <summary>
        /// Gets the family of the Nexto devices.
        /// </summary>
        public override int Family
        {
            get { return DeviceCategories.NextoFamilyId; }
        }

        /// <summary>
        /// Gets the type of the bus expansion's data.
        /// </summary>
        public override Type DataType
        {
            get { return typeof(NX4000Data); }
        }
    }
}
