using System;
using System.Text;

namespace EasyConn
{
    /// <summary>
    /// Formatting functions.
    /// </summary>
    public static class Formatter
    {
        /// <summary>
        /// Format network interface name.
        /// </summary>
        public static string FormatInterfaceName(string ethernetId)
        {
            // The result is only a name passed to the native library; the same prefix is added for
            // scan, identify and setipconfig, so an ETH_ID printed by scan can be passed back
            // unchanged.
            return "//DeviceNPF_" + ethernetId;
        }

        /// <summary>
        /// Append a plain string to StringBuilder (with a tab separator).
        /// </summary>
        public static void AddString(StringBuilder builder, string source)
        {
            // The tab goes before every field except the first, so a line never starts or ends
            // with a separator and an empty first field still yields no leading tab.
            if (builder.Length > 0)
            {
                builder.Append('\t');
            }

            builder.Append(source);
        }

        /// <summary>
        /// Append a formatted string to StringBuilder (with a tab separator).
        /// </summary>
        public static void AddFormat(StringBuilder builder, string format, params object[] args)
        {
            if (builder.Length > 0)
            {
                builder.Append('\t');
            }

            builder.AppendFormat(format, args);
        }

        /// <summary>
        /// Append integer value to StringBuilder (with a tab separator).
        /// </summary>
        public static void AddInt32(StringBuilder builder, int value)
        {
            AddString(builder, value.ToString());
        }

        /// <summary>
        /// Append an array of bytes to StringBuilder (with a tab separator).
        /// </summary>
        public static void AddBytes(StringBuilder builder, char sep, string format, byte[] source)
        {
            // The tab separates this field from the previous one, and sep separates octets inside
            // it; an empty source array still adds the tab, keeping the column count.
            if (builder.Length > 0)
            {
                builder.Append('\t');
            }

            int i = 0;
            foreach (byte octet in source)
            {
                if (i++ > 0)
                {
                    builder.Append(sep);
                }

                builder.Append(octet.ToString(format));
            }
        }

        /// <summary>
        /// Convert 32-bit signed integer (such as IP address) to a byte array.
        /// </summary>
        public static byte[] BytesFromInt32(int value)
        {
            // BitConverter follows machine byte order; reversing it makes the most significant
            // byte come first, e.g. 0x01020304 gives {1,2,3,4} on a little-endian machine.
            byte[] buffer = BitConverter.GetBytes(value);
            int count = buffer.Length;
            byte[] result = new byte[count];

            for (int i = 0; i < count; i++)
            {
                result[count - (i + 1)] = buffer[i];
            }

            return result;
        }
    }
}
