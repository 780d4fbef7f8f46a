/*
 * Turns hexadecimal text into its decimal form, so that "16#FF" becomes "255" and "0x1A" or "0X1a"
 * becomes "26".
 */
using System;
using System.Globalization;

namespace PELTELOR.ElreVia.DeviceEditorJ1939.Extensions
{
    public static class StringExtension
    {
        /// <summary>
        /// The "16#" prefix is case-sensitive and "0x" is not. Text without a prefix, digits that
        /// are not hex, or values above uint.MaxValue are returned unchanged.
        /// </summary>
        public static string HexToDecimalString(this string text)
        {
            var hexDigits = text;
            bool hexFlagFound = false;
            if (hexDigits.StartsWith("16#"))
            {
                hexDigits = text.Substring(3);
                hexFlagFound = true;
            }
            else if (hexDigits.StartsWith("0x", StringComparison.InvariantCultureIgnoreCase))
            {
                hexDigits = hexDigits.Substring(2);
                hexFlagFound = true;
            }

            uint ui;
            if (hexFlagFound
                && uint.TryParse(hexDigits, System.Globalization.NumberStyles.AllowHexSpecifier, null, out ui))
            {
                text = ui.ToString();
            }

            return text;
        }
    }
}
