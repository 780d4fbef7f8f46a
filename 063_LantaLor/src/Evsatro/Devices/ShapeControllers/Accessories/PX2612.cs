namespace Evsatro.Devices.ShapeControllers.Accessories
{
    using System.Drawing;
    using Evsatro.Devices.ShapeControllers.DevicesBase;

    /// <summary>
    /// The PX2612 accessory of the Nexto series.
    /// </summary>
    public class PX2612 : ModuleBase
    {
        /// <summary>
        /// Gets the family of the Nexto devices.
        /// </summary>
        public override int Family
        {
            get { return DeviceCategories.NextoFamilyId; }
        }

        /// <summary>
        /// Gets the image of the accessory: a blank placeholder of one slot and the rack's height, drawn at half size.
        /// </summary>
        public override Bitmap DeviceBitmap
        {
            get { return new Bitmap(94, 620); }
        }
    }
}
