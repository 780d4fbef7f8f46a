using System;
using System.Globalization;

namespace NetExtensions {
    /// <summary>
    /// Static class containing tools for hexadecimal.
    /// </summary>
    public static class HexHelper {
        /// <summary>
        /// Gets the uint from hex string.
        /// </summary>
        /// <param name="hexNumberStr">The hex number string.</param>
        public static uint GetUintFromHexString(string hexNumberStr) {
            // Text without the "16#" prefix becomes "0" and parses to 0.
            return uint.Parse(GetHexadecimalValue(hexNumberStr), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Gets the long from hex string.
        /// </summary>
        /// <param name="hexNumberStr">The hex number string.</param>
        public static long GetLongFromHexString(string hexNumberStr) {
            return long.Parse(GetHexadecimalValue(hexNumberStr), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Gets the hexadecimal value.
        /// </summary>
        /// <param name="hexNumberStr">The hex number string.</param>
        public static string GetHexadecimalValue(string hexNumberStr) {
            var numberValue = "0";
            // The prefix check ignores case. Without the prefix the result is "0" rather than an
            // exception.
            if (hexNumberStr.StartsWith("16#", StringComparison.OrdinalIgnoreCase)) {
                // Takes the segment after the last '#'. For example, "16#FF" gives "FF", which
                // parses to 255.
                string[] splitted = hexNumberStr.Split('#');
                numberValue = splitted[splitted.Length - 1];
            }
            return numberValue;
        }

        /// <summary>
        /// Converts to hexadecimal string.
        /// </summary>
        /// <param name="value">The value.</param>
        public static string ConvertToHex(long value) {
            // X2 pads to at least two digits. For example, 5 gives "16#05" and 255 gives "16#FF".
            return "16#" + value.ToString("X2", CultureInfo.InvariantCulture);
        }
    }
}
