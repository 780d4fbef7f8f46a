/*
 * Formats text with the invariant culture or a given provider, and picks a zero, one or other
 * format by a count that is passed as {0}, ahead of any extra arguments. For example, "{0} files
 * in {1}" with count 3 and extra argument "dir" gives "3 files in dir".
 */
using System;
using System.Globalization;
using NetExtensions;

namespace Utility {
    public static class StringUtil {
        public static string FormatStr(
            string format,
            params object[] args) {
            return string.Format(CultureInfo.InvariantCulture, format, args);
        }

        public static string FormatStr(
            string formatZero,
            string formatOne,
            string formatOther,
            int count,
            params object[] extraArgs) {
            return FormatStr(CultureInfo.InvariantCulture,formatZero,formatOne,formatOther,count,extraArgs);
        }

        public static string FormatStr(
            IFormatProvider formatProvider,
            string formatZero,
            string formatOne,
            string formatOther,
            int count,
            params object[] extraArgs) {
            string SelectFormat() {
                switch (count) {
                    case 0:
                        // A null zero format falls back to the other format; negative counts also
                        // take the other format.
                        return formatZero ?? GetOther();
                    case 1:
                        return GetOne();
                    default:
                        return GetOther();
                }
            }
            // The null checks run only for the format actually chosen, so a null format that goes
            // unused raises nothing.
            string GetOne() {
                return Contracts.RequireArgNotNull(formatOne, nameof(formatOne));
            }
            string GetOther() {
                return Contracts.RequireArgNotNull(formatOther, nameof(formatOther));
            }
            var format = SelectFormat();
            // Null extraArgs counts as none, so the count alone fills {0}.
            extraArgs = extraArgs ?? Array.Empty<object>();
            var args = new object[extraArgs.Length + 1];
            args[0] = count;
            Array.Copy(extraArgs, 0, args, 1, extraArgs.Length);
            return string.Format(formatProvider, format, args);
        }
    }
}
