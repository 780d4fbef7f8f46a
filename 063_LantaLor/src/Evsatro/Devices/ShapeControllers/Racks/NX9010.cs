namespace Evsatro.Devices.ShapeControllers.Racks
{
    using System.Drawing;
    using Evsatro.Devices.ShapeControllers.DevicesBase;

    /// <summary>
    /// The NX9010 rack of the Nexto series.
    /// </summary>
    public class NX9010 : RackBase
    {
        /// <summary>
        /// Gets the family of the Nexto devices.
        /// </summary>
        public override int Family
        {
            get { return DeviceCategories.NextoFamilyId; }
        }

        /// <summary>
        /// Gets the image of the rack: a blank placeholder, drawn at half size, with 47 units per slot and 57 at the ends.
        /// </summary>
        public override Bitmap DeviceBitmap
        {
            get { return new Bitmap((int)(this.Slots * 94) + 114, 620); }
        }
    }
}
