/*
 * Builds four shared images from icon resources once, when the class is first used;
 * RegisteredVariablesTreeTableNode picks among three of them to show each row's check state.
 */
using PELTELOR.ElreVia.Redundancy.Properties;
using System.Drawing;

namespace PELTELOR.ElreVia.Redundancy
{
    static class Common
    {
        internal static readonly Image IMAGE_NONE = Bitmap.FromHicon(Resources.None.Handle);
        internal static readonly Image IMAGE_CHECKED = Bitmap.FromHicon(Resources.Checked.Handle);
        internal static readonly Image IMAGE_UNCHECKED = Bitmap.FromHicon(Resources.Unchecked.Handle);
        internal static readonly Image IMAGE_UNCHECKEDDISABLED = Bitmap.FromHicon(Resources.UncheckedDisabled.Handle);
    }
}
