/*
 * Reads the recipe plug-in's localized texts from an embedded resource set through a
 * ResourceManager that is created on first use and then kept. Each property looks up its key again
 * on every read. While Culture is null, the ResourceManager uses the current UI culture.
 */
using System.Globalization;
using System.Resources;

namespace PELTELOR.ElreVia.RecipeManObject
{
    /// <summary>
    /// The plug-in's texts, read from Strings.resx.
    /// </summary>
    internal class Strings
    {
        private static ResourceManager s_resourceManager;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (s_resourceManager == null)
                    s_resourceManager = new ResourceManager("PELTELOR.ElreVia.RecipeManObject.Strings", typeof(Strings).Assembly);
                return s_resourceManager;
            }
        }

        internal static CultureInfo Culture { get; set; }

        /// <summary>
        /// GetString gives null when the key is absent from the resource set, so a missing text
        /// reaches callers as null.
        /// </summary>
        internal static string LibResolutionByRecipes
        {
            get { return ResourceManager.GetString("LibResolutionByRecipes", Culture); }
        }

        internal static string OverwritePersistentVariables
        {
            get { return ResourceManager.GetString("OverwritePersistentVariables", Culture); }
        }

        internal static string RecipeManObject_Name
        {
            get { return ResourceManager.GetString("RecipeManObject_Name", Culture); }
        }
    }
}
