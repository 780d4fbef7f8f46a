/*
 * Gives the restore points plug-in the texts it shows in prompts, buttons and messages. Each text
 * is looked up by key in the Strings resource set at read time. The ResourceManager is created on
 * the first read and kept. While Culture is null, lookups use the current UI culture.
 */
using System.Globalization;
using System.Resources;

namespace RestorePoints.Resources
{
    /// <summary>
    /// Access to the texts of Strings.resx.
    /// </summary>
    internal static class Strings
    {
        static ResourceManager s_resourceManager;

        internal static ResourceManager ResourceManager
        {
            get { return s_resourceManager ?? (s_resourceManager = new ResourceManager("RestorePoints.Resources.Strings", typeof(Strings).Assembly)); }
        }

        internal static CultureInfo Culture { get; set; }

        internal static string CancelButton { get { return ResourceManager.GetString("CancelButton", Culture); } }

        internal static string CommentLabel { get { return ResourceManager.GetString("CommentLabel", Culture); } }

        /// <summary>
        /// Shown by Comparator when no project diff service can be found.
        /// </summary>
        internal static string CompareNotAvailable { get { return ResourceManager.GetString("CompareNotAvailable", Culture); } }

        internal static string CreateButton { get { return ResourceManager.GetString("CreateButton", Culture); } }

        internal static string DeleteRestorePointMessage { get { return ResourceManager.GetString("DeleteRestorePointMessage", Culture); } }

        internal static string NewRestorePointTitle { get { return ResourceManager.GetString("NewRestorePointTitle", Culture); } }

        /// <summary>
        /// The prompt RestoreProject shows before restoring; its Yes, No and Cancel answers decide
        /// whether the current state is saved first.
        /// </summary>
        internal static string RestoreSaveCurrentStateMessage { get { return ResourceManager.GetString("RestoreSaveCurrentStateMessage", Culture); } }

        internal static string TotalSizeText { get { return ResourceManager.GetString("TotalSizeText", Culture); } }
    }
}
