namespace LantaLor.ShapeControllers
{
    using Evsatro.Devices.ShapeControllers.DevicesBase;

    /// <summary>
    /// The bus master of the Hadron series.
    /// </summary>
    public class NextoHxMaster : DeviceBase
    {
        /// <summary>
        /// The identification id of the device in the device repository.
        /// </summary>
        public const string DeviceIdentificationId = "NextoHxMaster";

        /// <summary>
        /// Gets the family of the Hadron devices.
        /// </summary>
        public override int Family
        {
            get { return DeviceBuilderHadron.HadronFamilyId; }
        }
    }
}
