namespace LantaLor.ShapeControllers.Modules.IOs
{
    using Evsatro.Devices.ShapeControllers.DevicesBase;

    /// <summary>
    /// The HX6065 I/O module of the Hadron series.
    /// </summary>
    public class HX6065 : ModuleBase
    {
        /// <summary>
        /// Gets the family of the Hadron devices.
        /// </summary>
        public override int Family
        {
            get { return DeviceBuilderHadron.HadronFamilyId; }
        }

        /// <summary>
        /// Gets the identification id of the HX6065 in the device repository.
        /// </summary>
        public override string DeviceId
        {
            get { return "074B HX6065"; }
        }
    }
}
