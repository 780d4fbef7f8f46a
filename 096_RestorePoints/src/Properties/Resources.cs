/*
 * Gives the restore points plug-in its menu texts from the Resources resource set, through a
 * ResourceManager made on first read and kept afterwards. It also supplies the command icon, read
 * from an embedded stream.
 */
using System.Drawing;
using System.Globalization;
using System.Resources;

namespace RestorePoints.Properties
{
    /// <summary>
    /// Access to the texts of Resources.resx and to the icon embedded beside it.
    /// </summary>
    internal static class Resources
    {
        static ResourceManager s_resourceManager;

        internal static ResourceManager ResourceManager
        {
            get { return s_resourceManager ?? (s_resourceManager = new ResourceManager("RestorePoints.Properties.Resources", typeof(Resources).Assembly)); }
        }

        internal static CultureInfo Culture { get; set; }

        internal static string RestorePoints_Caption { get { return ResourceManager.GetString("RestorePoints_Caption", Culture); } }

        internal static string RestorePoints_Description { get { return ResourceManager.GetString("RestorePoints_Description", Culture); } }

        internal static Icon RestorePointsIcon
        {
            // Each read builds a new Icon from a fresh manifest stream; RestorePointsCommand's
            // LargeIcon reads SmallIcon, which reads this, so each caller gets its own object.
            get { return new Icon(typeof(Resources).Assembly.GetManifestResourceStream("RestorePoints.Properties.RestorePointsIcon.ico")); }
        }
    }
}
