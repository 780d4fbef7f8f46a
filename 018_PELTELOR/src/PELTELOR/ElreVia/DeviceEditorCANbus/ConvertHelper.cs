using PELTELOR.ElreVia.Core.LanguageModel;
using System;
using System.IO;
using System.Text.RegularExpressions;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
    public static class ConvertHelper
    {
        /// <summary>
        /// Convert Hex-String to byte array. 
        /// Example: Hex-String "0A1B2C01" to byte array {0x0A,0x1B,0x2C,0x01}
        /// </summary>
        public static byte[] FromBinHexString(string s)
        {
            // Odd lengths round up: "ABC" gives 2 bytes, the last being 0xC0.
            char[] data = s.ToCharArray();
            byte[] buffer = new byte[data.Length / 2 + data.Length % 2];

            FromBinHexString(data, 0, data.Length, buffer);

            return buffer;
        }



        /// <summary>
        /// Converts the char subarray to a byte subarray.
        /// </summary>
        /// <param name="chars">The chars.</param>
        /// <param name="offset">The offset.</param>
        /// <param name="charLength">Length of the byte array.</param>
        /// <param name="buffer">The byte buffer.</param>
        /// <returns></returns>
        public static int FromBinHexString(char[] chars, int offset, int charLength, byte[] buffer)
        {
            // The offset is the start position in buffer; chars are always read from index 0.
            int bufferOffset = offset;
            for (int i = 0; i < charLength - 1; i += 2)
            {
                // Expects digits and uppercase A-F. Characters are not checked, so other input
                // gives wrong values without an error.
                buffer[bufferOffset] = (chars[i] <= '9') ? (byte)(chars[i] - '0') : (byte)(chars[i] - 'A' + 10);
                buffer[bufferOffset] <<= 4;

                buffer[bufferOffset] += (chars[i + 1] <= '9') ? (byte)(chars[i + 1] - '0') : (byte)(chars[i + 1] - 'A' + 10);
                bufferOffset++;
            }

            if (charLength % 2 != 0)
                buffer[bufferOffset++] = (byte)(((chars[charLength - 1] <= '9') ? chars[charLength - 1] - '0' : chars[charLength - 1] - 'A' + 10) << 4);

            // Number of bytes written.
            return bufferOffset - offset;
        }

        /// <summary>
        /// Convert the byte array to a Hex-String. 
        /// Example: byte array {0x0A,0x1B,0x2C,0x01} to Hex-String "0A1B2C01".
        /// </summary>
        public static string ToBinHexString(byte[] buffer)
        {
            StringWriter sw = new StringWriter();
            WriteBinHex(buffer, 0, buffer.Length, sw);
            return sw.ToString();
        }

        /// <summary>
        /// Write byte array as Hex-String to writer.
        /// </summary>
        public static void WriteBinHex(byte[] buffer, int index, int count, TextWriter w)
        {
            if (buffer == null)
                throw new ArgumentNullException("buffer");
            if (index < 0)
                throw new ArgumentOutOfRangeException("index", index, "index must be non negative integer.");
            if (count < 0)
                throw new ArgumentOutOfRangeException("count", count, "count must be non negative integer.");
            if (buffer.Length < index + count)
                throw new ArgumentOutOfRangeException("index", "index and count must be smaller than the length of the buffer.");

            int end = index + count;
            for (int i = index; i < end; i++)
            {
                byte b = buffer[i];
                // 55 is 'A' minus 10, so nibbles 10 to 15 become 'A' to 'F'. Output is uppercase,
                // two characters per byte, e.g. 0x2C gives "2C".
                int n1 = b >> 4;
                int n2 = b & 0xF;
                if (n1 > 9)
                    w.Write((char)(n1 + 55));
                else
                    w.Write((char)(n1 + '0'));

                if (n2 > 9)
                    w.Write((char)(n2 + 55));
                else
                    w.Write((char)(n2 + '0'));

            }
        }

        /// <summary>
        /// Converts an ArrayOfInteger to a byte[] value
        /// e.g. [12,56,45,98,157,215,1] to {12,56,45,98,157,215,1}
        /// </summary>
        /// <param name="stValue">Text value of array of integers</param>
        /// <returns>Value of byte-array</returns>
        public static byte[] ConvertStringToArray(string stValue, int iNumber)
        {
            byte[] byAddress = null;
            string[] stValues;
            // Get Converter
            IConverterFromIEC converter = APEnvironment.LanguageModelMgr.GetConverterFromIEC();

            // Analyse Structure
            stValue = stValue.Replace("[", "");
            stValue = stValue.Replace("]", "");
            stValues = stValue.Split(',');
            // Returns null when the element count differs from iNumber, e.g. "[1,2]" with iNumber
            // 3.
            if (stValues.Length == iNumber)
            {
                byAddress = new byte[iNumber];
                TypeClass type;
                object val;
                int i = 0;

                // Convert values
                try
                {
                    foreach (string stVal in stValues)
                    {
                        converter.GetInteger(stVal, out val, out type);
                        byAddress[i] = Convert.ToByte(val);
                        i++;
                    }
                }
                catch (Exception ex)
                {
                    ex.ToString();
                    byAddress = null;
                }
            }

            return byAddress;
        }
        /// <summary>
        /// Converts a byte[] value to an ArrayOfInteger
        /// e.g. {12,56,45,98,157,215,1} to [12,56,45,98,157,215,1]
        /// </summary>
        /// <param name="byAddress">Value of byte-array</param>
        /// <returns>Text value of array of integers</returns>
        public static string ConvertArrayToString(byte[] byAddress)
        {
            System.Text.StringBuilder sbText = new System.Text.StringBuilder("[");
            // Each byte is formatted as unsigned in hexadecimal IEC notation. An empty array gives
            // "[]".
            IConverterToIEC converter = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.HexadecimalIEC);

            for (int i = 0; i < byAddress.Length; i++)
            {
                sbText.Append(converter.GetInteger(byAddress[i], TypeClass.T_UDINT));
                if (i < (byAddress.Length - 1))
                    sbText.Append(",");
            }
            sbText.Append("]");
            return sbText.ToString();
        }

        public static string[] SplitLine(string stLine)
        {
            // This is necessary, because we also read "'"s and spaces are removed then
            string regex = "(?<=(?>(?:^|,)\"(?:[^\"]|\"\"|\\\\\")*?\"))," +
                "|" +
                "(?<!(?>(?:^|,)\"(?:[^\"]|\"\"|\\\\\")*?\")),(?!(?:[^\"]|\"\"|\\\\\")*\"(?:,|$))";

            RegexOptions options = RegexOptions.IgnoreCase |
                RegexOptions.Multiline | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant;

            Regex rEx = new Regex(regex, options);
            return rEx.Split(stLine);
        }
    }
}
