using System.Globalization;
using System.Resources;

namespace CodeBaseUI
{
    /// <summary>
    /// Strongly typed access to the messages in Strings.resx.
    /// </summary>
    internal static class Strings
    {
        private static ResourceManager _resourceManager;

        internal static ResourceManager ResourceManager
            => _resourceManager ??= new ResourceManager("CodeBaseUI.Strings", typeof(Strings).Assembly);

        /// <summary>
        /// Culture for the lookups; null follows the current UI culture.
        /// </summary>
        internal static CultureInfo Culture { get; set; }

        internal static string HandleControl_InvalidValue => ResourceManager.GetString(nameof(HandleControl_InvalidValue), Culture);

        internal static string MultilineTextBoxCell_Item => ResourceManager.GetString(nameof(MultilineTextBoxCell_Item), Culture);

        internal static string MultilineTextBoxCell_MaximumElementsWarning => ResourceManager.GetString(nameof(MultilineTextBoxCell_MaximumElementsWarning), Culture);
    }
}
