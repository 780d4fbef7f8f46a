/*
 * Gives typed access to three localized texts. Each property looks its key up through one
 * ResourceManager bound to this assembly's Strings resources, in the culture held in Culture.
 */
using System.Globalization;
using System.Resources;

namespace ELREVIA.ProjectLanguageModelProvider
{
    /// <summary>
    /// Access to the texts of Strings.resx.
    /// </summary>
    internal static class Strings
    {
        static ResourceManager s_resourceManager;

        internal static ResourceManager ResourceManager
        {
            get { return s_resourceManager ?? (s_resourceManager = new ResourceManager("ELREVIA.ProjectLanguageModelProvider.Strings", typeof(Strings).Assembly)); }
        }

        /// <summary>
        /// While this is null, each lookup uses the current UI culture, as
        /// ResourceManager.GetString does. A key missing from every fallback culture yields null.
        /// </summary>
        internal static CultureInfo Culture { get; set; }

        internal static string LibResolutionByEssentials { get { return ResourceManager.GetString("LibResolutionByEssentials", Culture); } }

        internal static string UpdatingLanguageModelsTask { get { return ResourceManager.GetString("UpdatingLanguageModelsTask", Culture); } }

        internal static string UpdatingLanguageModelsUnit { get { return ResourceManager.GetString("UpdatingLanguageModelsUnit", Culture); } }
    }
}
