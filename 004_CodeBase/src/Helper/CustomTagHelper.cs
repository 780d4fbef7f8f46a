/*
 * Finds a connector's custom items by name, ignoring case, and returns the first matching item's
 * data text that lies between a '>' and a later '<', trimmed; null if none qualifies.
 */
using System;
using System.Text.RegularExpressions;
using PELTELOR.ElreVia.DeviceObject;

namespace CodeBase.Helper
{
    public static class CustomTagHelper
    {
        /// <summary>
        /// Greedy and Singleline, so the capture spans line breaks and runs from the first '&gt;'
        /// to the last '&lt;'.
        /// </summary>
        private static readonly Regex CustomItemRegex = new Regex(">(.+)<", RegexOptions.Compiled | RegexOptions.Singleline);

        public static string GetCustomTag(IConnector connector, string customTagName)
        {
            StringComparer comparer = StringComparer.OrdinalIgnoreCase;
            foreach (ICustomItem customTag in connector.CustomItems)
            {
                if (comparer.Equals(customTag.Name, customTagName))
                {
                    Match match = CustomItemRegex.Match(customTag.Data);
                    // A same-named item whose data has no such text is skipped, and the search
                    // continues with the next item.
                    if (match.Success)
                        return match.Groups[1].Value.Trim(' ', '\r', '\n');
                }
            }

            return null;
        }
    }
}
