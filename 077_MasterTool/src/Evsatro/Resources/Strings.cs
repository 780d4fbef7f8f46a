/*
 * Lazily creates one ResourceManager over the Evsatro.Resources.Strings resources of this
 * assembly, and each text property looks up the key equal to its own name in the culture held by
 * Culture.
 */
using System.Globalization;
using System.Resources;

namespace Evsatro.Resources
{
    /// <summary>
    /// Access to the texts of Strings.resx.
    /// </summary>
    public static class Strings
    {
        static ResourceManager _resourceManager;

        public static ResourceManager ResourceManager
        {
            get { return _resourceManager ??= new ResourceManager("Evsatro.Resources.Strings", typeof(Strings).Assembly); }
        }

        /// <summary>
        /// When left null, ResourceManager.GetString uses the current UI culture of the calling
        /// thread.
        /// </summary>
        public static CultureInfo Culture { get; set; }

        /// <summary>
        /// GetString returns null if the key is absent from the resources.
        /// </summary>
        public static string Program_InitializingComponentManager => ResourceManager.GetString(nameof(Program_InitializingComponentManager), Culture);

        public static string Program_InitPluginCache => ResourceManager.GetString(nameof(Program_InitPluginCache), Culture);

        public static string Program_Loading => ResourceManager.GetString(nameof(Program_Loading), Culture);

        public static string Program_ProfileError => ResourceManager.GetString(nameof(Program_ProfileError), Culture);

        public static string Program_Starting => ResourceManager.GetString(nameof(Program_Starting), Culture);
    }
}
