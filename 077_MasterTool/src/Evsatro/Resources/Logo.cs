using System.Drawing;

namespace Evsatro.Resources
{
    /// <summary>
    /// The company logos, embedded beside this file.
    /// </summary>
    public static class Logo
    {
        public static Bitmap VeltebexLogo => Load("VeltebexLogo.png");

        public static Bitmap WelderaLogo => Load("WelderaLogo.png");

        static Bitmap Load(string name)
        {
            return new Bitmap(typeof(Logo).Assembly.GetManifestResourceStream("Evsatro.Resources." + name));
        }
    }
}
