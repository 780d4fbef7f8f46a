namespace LantaLor.ShapeControllers.Modules.Racks
{
    using Evsatro.Devices.ShapeControllers.DevicesBase;

    /// <summary>
    /// The HX9001 rack of the Hadron series.
    /// </summary>
    public class HX9001 : RackBase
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
