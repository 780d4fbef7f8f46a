/*
 * Wraps text in single quotes when formatting, and takes the text out of a single-quoted value
 * when parsing.
 */
namespace CdsObjectsHelper.Devices.Values.BuildInConverters.Elementaries
{
    using System.Text.RegularExpressions;

    internal class StringConverter : IValueConverter<string>
    {
        #region Fields

        /// <summary>
        /// Group 2 captures the text between the outer quotes. The $ anchor makes the lazy match
        /// run to the last quote.
        /// </summary>
        private static readonly Regex StringRegex = new Regex("^(['](.*?)['])$", RegexOptions.Compiled | RegexOptions.IgnoreCase);

        #endregion

        public string Format(string value)
        {
            return $"'{value}'";
        }

        public bool TryParse(string value, out string result)
        {
            // Null, empty or whitespace-only input parses successfully as an empty string.
            if (string.IsNullOrWhiteSpace(value))
            {
                result = string.Empty;
                return true;
            }

            // Surrounding whitespace is trimmed first. For example, " 'abc' " yields abc, while
            // abc without quotes fails.
            var match = StringRegex.Match(value.Trim());
            if (!match.Success)
            {
                result = null;
                return false;
            }

            result = match.Groups[2].Value;
            return true;
        }
    }
}
