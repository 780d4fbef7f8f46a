/*
 * Lazily creates a ResourceManager over the MasterTool.Strings resources of this assembly and
 * reads ErrorCaption from it in Culture, or in the current UI culture when Culture is null.
 */
using System.Globalization;
using System.Resources;

namespace MasterTool.Strings
{
    /// <summary>
    /// Access to the texts of Strings.resx.
    /// </summary>
    internal static class Strings
    {
        static ResourceManager _resourceManager;

        internal static ResourceManager ResourceManager
        {
            get { return _resourceManager ??= new ResourceManager("MasterTool.Strings", typeof(Strings).Assembly); }
        }

        internal static CultureInfo Culture { get; set; }

        internal static string ErrorCaption => ResourceManager.GetString(nameof(ErrorCaption), Culture);
    }
}
