namespace LantaLor.ShapeControllers.Modules.IOs
{
    using Evsatro.Devices.ShapeControllers.DevicesBase;

    /// <summary>
    /// The HX1100 I/O module of the Hadron series.
    /// </summary>
    public class HX1100 : ModuleBase
    {
        /// <summary>
        /// Gets the family of the Hadron devices.
        /// </summary>
        public override int Family
        {
            get { return DeviceBuilderHadron.HadronFamilyId; }
        }

        /// <summary>
        /// Gets the identification id of the HX1100 in the device repository.
        /// </summary>
        public override string DeviceId
        {
            get { return "074B HX1100"; }
        }
    }
}
