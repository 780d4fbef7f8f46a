namespace LantaLor.ShapeControllers.Modules.Racks
{
    using System.Drawing;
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

        /// <summary>
        /// Gets the identification id of the HX9003 in the device repository.
        /// </summary>
        public override string DeviceId
        {
            get { return "074B HX9003"; }
        }

        /// <summary>
        /// Gets the number of slots of the rack.
        /// </summary>
        public override uint Slots
        {
            get { return 10; }
        }

        /// <summary>
        /// Gets the image of the rack: a blank placeholder, drawn at half size, with 70 units per slot and 40 at each end.
        /// </summary>
        public override Bitmap DeviceBitmap
        {
            get { return new Bitmap((int)(this.Slots * 140) + 80, 930); }
        }
    }
}
