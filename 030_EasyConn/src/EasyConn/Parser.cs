using System;
using System.Globalization;

namespace EasyConn {
    /// <summary>
    /// Parse strings to various types (such as byte, IP address, MAC address).
    /// </summary>
    public static class Parser {
        /// <summary>
        /// Parse MAC address from a string, such as "00:11:22:33:44:55".
        /// </summary>
        public static byte[] ParseMacAddress(string macAddressText, ref string messageError) {
            // string splitting
            string[] words = macAddressText.Split(new char[] { ':' });

            // "00:11:22:33:44:55" (17 chars) => "00","11","22","33","44","55" (6 strings) => byte[6]
            int stringsCount = words.Length;
            // Split keeps empty parts, so "00::11:22:33:44" counts 6 words but fails on the empty
            // byte, and "00-11-22-33-44-55" counts 1 word and fails here.
            if (stringsCount != 6) {
                messageError = string.Format("invalid MAC address: expected 6 bytes but receive {0} bytes: {1}", stringsCount, macAddressText);
                return null;
            }

            // text items to bytes
            byte[] macAddress = new byte[stringsCount];
            CultureInfo culture = CultureInfo.InvariantCulture;
            for (int i = 0; i < stringsCount; i++) {
                string s = words[i];
                // HexNumber takes no "0x" prefix and accepts one or two digits, so "A" parses as
                // 0x0A; values above FF fail.
                if (!byte.TryParse(s, NumberStyles.HexNumber, culture, out byte value)) {
                    messageError = string.Format("invalid MAC address: byte {0} is not valid (expected a value between 00 and FF): {1}", i, s);
                    return null;
                }

                macAddress[i] = value;
            }

            // ok
            return macAddress;
        }

        /// <summary>
        /// Parse a byte from a string, such as "0" or "255";
        /// </summary>
        public static byte ParseByte(string value, string argName, ref string messageError) {
            // On failure the error is set and 0 is returned; callers must check messageError,
            // since 0 is also a valid value.
            if (!byte.TryParse(value, out byte result)) {
                messageError = $"invalid {argName}: expected a value between 0 and 255: {value}";
                return 0;
            }

            return result;
        }

        /// <summary>
        /// Parse an IP address from a string, such as "255.255.255.255".
        /// </summary>
        public static int ParseIpAddress(string ipAddressText, string ipAddressName, ref string messageError) {
            string[] words = ipAddressText.Split(new char[] { '.' });

            // "255.255.255.255" (15 chars) => "255","255","255","255" (4 strings) => byte[4]
            int stringsCount = words.Length;
            if (stringsCount != 4) {
                messageError = string.Format("invalid {0}: expected 4 bytes but receive {1} bytes: {2}", ipAddressName, stringsCount, ipAddressText);
                return 0;
            }

            // text items to bytes
            byte[] ipBytes = new byte[stringsCount];
            CultureInfo culture = CultureInfo.InvariantCulture;
            for (int i = 0; i < stringsCount; i++) {
                string s = words[i];
                // Here the current culture is used without hex, so "1A" fails while "+1" or " 1"
                // may still parse.
                if (!byte.TryParse(s, out byte value)) {
                    messageError = string.Format("invalid {0}: byte {1} is not valid (expected a value between 0 and 255): {2}", ipAddressName, i, s);
                    return 0;
                }

                ipBytes[i] = value;
            }

            // bytes to integer (IP address)
            return (ipBytes[0] << 24) | (ipBytes[1] << 16) | (ipBytes[2] << 8) | ipBytes[3];
        }
    }
}
