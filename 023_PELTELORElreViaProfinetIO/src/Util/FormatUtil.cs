using System;
using System.Text;

namespace PELTELOR.ElreVia.ProfinetIO.Util
{
    /// <summary>
    /// Formats values as IEC literals.
    /// </summary>
    internal static class FormatUtil
    {
        /// <summary>
        /// Writes the values as an IEC array literal, e.g. {192, 168, 0, 1} gives "[192,168,0,1]".
        /// </summary>
        internal static string CreateIECArray<T>(T[] values)
        {
            StringBuilder sb = new StringBuilder("[");
            for (int i = 0; i < values.Length; i++)
            {
                if (i > 0)
                {
                    sb.Append(',');
                }
                sb.Append(Convert.ToString(values[i], System.Globalization.CultureInfo.InvariantCulture));
            }
            sb.Append(']');
            return sb.ToString();
        }

        /// <summary>
        /// Gives the readable form of a station name: a name that PROFINET had to encode
        /// ("xn-" followed by Punycode) is decoded; any other name is returned as it is.
        /// </summary>
        internal static string DecodeStationname(string stationName)
        {
            if (string.IsNullOrEmpty(stationName))
            {
                return stationName;
            }
            string[] labels = stationName.Split('.');
            for (int i = 0; i < labels.Length; i++)
            {
                if (labels[i].StartsWith("xn-", StringComparison.OrdinalIgnoreCase))
                {
                    try
                    {
                        labels[i] = new System.Globalization.IdnMapping().GetUnicode("xn--" + labels[i].Substring(3));
                    }
                    catch (ArgumentException)
                    {
                    }
                }
            }
            return string.Join(".", labels);
        }
    
        /// <summary>
        /// Reads a version "major.minor", e.g. "2.45"; false for an empty or unreadable text.
        /// </summary>
        internal static bool TryParseVersion(string version, out ushort major, out ushort minor)
        {
            major = 0;
            minor = 0;
            string[] parts = (version ?? string.Empty).TrimStart('V', 'v').Split('.');
            return parts.Length >= 2 && ushort.TryParse(parts[0], out major) && ushort.TryParse(parts[1], out minor);
        }
    }
}
