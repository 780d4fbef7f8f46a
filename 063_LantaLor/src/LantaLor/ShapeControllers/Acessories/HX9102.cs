namespace LantaLor.ShapeControllers.Acessories
{
    using Evsatro.Devices.ShapeControllers.DevicesBase;

    /// <summary>
    /// The HX9102 accessory of the Hadron series.
    /// </summary>
    public class HX9102 : ModuleBase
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
