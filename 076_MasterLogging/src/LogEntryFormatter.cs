/*
 * Formats one entry as a line: four spaces of indent per level, then "- time | tag padded to 30 |
 * ", then comma-separated name: value pairs. Values are formatted by runtime type using the
 * invariant culture. Indent strings are kept per level in margins.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using NetExtensions;

namespace MasterLogging
{
    public class LogEntryFormatter : IEntryFormatter
    {
        public const string TimeFormat = "HH:mm:ss,fff";
        private const string StartAtFormat = "\"{0:HH:mm:ss,fff}\"";

        private readonly Dictionary<int, string> margins;

        public LogEntryFormatter()
        {
            this.margins = new Dictionary<int, string>();
        }

        public string FormatEntry(int level,
            DateTime timeStamp,
            string tag,
            IEnumerable<LogProperty> properties)
        {
            // Level 2 gives an 8-space margin. A negative level makes the string constructor throw
            // ArgumentOutOfRangeException.
            var padding = this.margins.GetValueOrCreate(level, () => new string(' ', level * 4));
            var culture = CultureInfo.InvariantCulture;
            var builder = new StringBuilder();
            builder.Append(padding);
            // Example: 09:05:03.007 with tag "load" gives "- 09:05:03,007 | load" padded with 26
            // spaces, then " | ". Tags longer than 30 characters are not cut.
            builder.AppendFormat(culture, "- {0} | {1,-30} | ", timeStamp.ToString(TimeFormat, culture), tag);
            this.AddProperties(builder, properties);
            return builder.ToString();
        }

        public void AddProperties(StringBuilder builder,
            IEnumerable<LogProperty> properties)
        {
            var index = 0;
            foreach (var property in properties)
            {
                // Writes the separator before every pair except the first.
                if (index++ > 0)
                {
                    builder.Append(", ");
                }

                builder.Append(property.Name);
                builder.Append(": ");
                this.AddValue(builder, property);
            }
        }

        public void AddValue(StringBuilder builder, LogProperty property)
        {
            var culture = CultureInfo.InvariantCulture;
            // Strings are quoted, and float or double values use N3 (1234.5 gives "1,234.500").
            // String arrays become a bracketed list of quoted items. A null value matches no typed
            // case and falls to default, which appends nothing.
            switch (property.Value)
            {
                case string text:
                    builder.AppendFormat(culture, "\"{0}\"", text);
                    break;
                case float number:
                    builder.Append(number.ToString("N3", culture));
                    break;
                case double number:
                    builder.Append(number.ToString("N3", culture));
                    break;
                case string[] texts:
                    builder.Append("[");
                    var index = 0;
                    foreach (var text in texts)
                    {
                        if (index++ > 0)
                        {
                            builder.Append(", ");
                        }

                        builder.AppendFormat(culture, "\"{0}\"", text);
                    }

                    builder.Append("]");
                    break;
                // Only a DateTime named start_at is printed as a quoted time of day; other
                // DateTime values fall to default.
                case DateTime time when property.Name == "start_at":
                    builder.AppendFormat(culture, StartAtFormat, time);
                    break;
                default:
                    builder.Append(property.Value);
                    break;
            }
        }
    }
}
