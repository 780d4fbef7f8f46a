namespace Utility
{
    using System.Text.RegularExpressions;
    using NetExtensions;
    using static NetExtensions.Contracts;

    /// <summary>
    /// Provides methods for processing file globbing patterns.
    /// </summary>
    public static class GlobPattern
    {
        /// <summary>
        /// Converts the specified glob <paramref name="globPattern"/> to a regex pattern.
        /// </summary>
        /// <param name="globPattern">A glob pattern, consisting of wildcard characters and plain text.</param>
        /// <returns>A regex pattern.</returns>
        public static string ToRegexPattern(string globPattern)
        {
            RequireArgNotNull(globPattern, nameof(globPattern));
            // Escaping first keeps plain text literal, so "a.txt" matches only a dot; then the
            // escaped wildcards become groups: "*.log" turns into "(.*?)\.log$". The pattern is
            // anchored only at the end, so "*.log" also matches inside "x/app.log".
            return Regex.Escape(globPattern).Replace(@"\*", "(.*?)").Replace(@"\?", "(.)") + "$";
        }

        /// <summary>
        /// Indicates whether the specified input string has a match with the specified <see cref="GlobPattern"/>.
        /// </summary>
        /// <param name="input">The string to search for a match.</param>
        /// <param name="globPattern">A glob pattern, consisting of wildcard characters and plain text.</param>
        /// <returns><c>true</c> if a glob matches file name; otherwise; <c>false</c>.</returns>
        public static bool IsMatch(string input, string globPattern)
        {
            RequireArgNotNull(input, nameof(input));
            RequireArgNotNull(globPattern, nameof(globPattern));

            string regexPattern = ToRegexPattern(globPattern);
            // Matching ignores case, so "*.TXT" matches "notes.txt". Each call builds the pattern
            // again from the glob.
            return Regex.IsMatch(input, regexPattern, RegexOptions.IgnoreCase);
        }
    }
}
