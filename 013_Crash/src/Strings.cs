/*
 * Creates and caches the Crash.Strings manager on first use. Each property then looks up its key
 * again with the current Culture.
 */
namespace Crash
{
    using System.Globalization;
    using System.Resources;

    /// <summary>
    /// Strongly typed access to the texts in Strings.resx.
    /// </summary>
    internal static class Strings
    {
        private static ResourceManager _resourceManager;

        internal static ResourceManager ResourceManager
            => _resourceManager ??= new ResourceManager("Crash.Strings", typeof(Strings).Assembly);

        internal static CultureInfo Culture { get; set; }

        /// <summary>
        /// nameof keeps the key equal to the property name, so renaming the property also renames
        /// the key.
        /// </summary>
        internal static string SaveDialogFilter => ResourceManager.GetString(nameof(SaveDialogFilter), Culture);

        internal static string SaveDialogTitle => ResourceManager.GetString(nameof(SaveDialogTitle), Culture);
    }
}
