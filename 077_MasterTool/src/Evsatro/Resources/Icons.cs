using System.Drawing;

namespace Evsatro.Resources
{
    /// <summary>
    /// The product icons, embedded beside this file.
    /// </summary>
    public static class Icons
    {
        public static Icon MasterToolIECXE => new Icon(typeof(Icons).Assembly.GetManifestResourceStream("Evsatro.Resources.MasterToolIECXE.ico"));
    }
}
