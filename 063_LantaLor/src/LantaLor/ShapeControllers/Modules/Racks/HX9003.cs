namespace LantaLor.ShapeControllers.Modules.Racks
{
    using Evsatro.Devices.ShapeControllers.DevicesBase;

    /// <summary>
    /// The HX9003 rack of the Hadron series.
    /// </summary>
    public class HX9003 : RackBase
    {
        /// <summary>
        /// Gets the family of the Hadron devices.
        /// </summary>
        public override int Family
        {
            get { return DeviceBuilderHadron.HadronFamilyId; }
        }
    }
}
