using System.Drawing;

namespace MT9000.Properties
{
    /// <summary>
    /// The images of the MT9000 product, embedded beside this file.
    /// </summary>
    internal static class Resources
    {
        internal static Bitmap mt9000SplashFormLoading => new Bitmap(typeof(Resources).Assembly.GetManifestResourceStream("MT9000.Properties.mt9000SplashFormLoading.png"));
    }
}
