using System.Globalization;
using System.Resources;

namespace UtilityUI
{
    /// <summary> Strongly typed access to the messages in Strings.resx. </summary>
    internal static class Strings
    {
        private static ResourceManager _resourceManager;

        /// <summary> Resource manager for the embedded UtilityUI.Strings resources. </summary>
        internal static ResourceManager ResourceManager
            => _resourceManager ??= new ResourceManager("UtilityUI.Strings", typeof(Strings).Assembly);

        /// <summary> Culture for the lookups; null follows the current UI culture. </summary>
        internal static CultureInfo Culture { get; set; }

        internal static string NumericUpDownExtended_InvalidError => ResourceManager.GetString(nameof(NumericUpDownExtended_InvalidError), Culture);

        internal static string NumericUpDownExtended_ParamInvalidError => ResourceManager.GetString(nameof(NumericUpDownExtended_ParamInvalidError), Culture);

        internal static string NumericUpDownExtended_OutOfRangeError => ResourceManager.GetString(nameof(NumericUpDownExtended_OutOfRangeError), Culture);

        internal static string NumericUpDownExtended_ParamOutOfRangeError => ResourceManager.GetString(nameof(NumericUpDownExtended_ParamOutOfRangeError), Culture);
    }
}
