using System.Drawing;

namespace MasterTool.Properties
{
    /// <summary>
    /// The images of the program, embedded beside this file.
    /// </summary>
    internal static class Resources
    {
        internal static Bitmap SplashScreen_2013_revb => new Bitmap(typeof(Resources).Assembly.GetManifestResourceStream("MasterTool.Properties.SplashScreen_2013_revb.png"));
    }
}
