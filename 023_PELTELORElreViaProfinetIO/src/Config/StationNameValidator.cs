using System;
using System.Linq;
using System.Net;
using System.Text;

namespace PELTELOR.ElreVia.ProfinetIO.Config
{
    /// <summary>
    /// The rules of PROFINET station names: at most 240 characters in labels of 1 to 63 lower-case
    /// letters, digits and hyphens that neither start nor end with a hyphen, no label of the form
    /// "port-xyz" or "port-xyz-abcde" first, and no name of the form of an IP address.
    /// </summary>
    internal static class StationNameValidator
    {
        internal static bool CheckStationName(string stationName)
        {
            if (string.IsNullOrEmpty(stationName) || stationName.Length > 240)
            {
                return false;
            }
            IPAddress address;
            if (stationName.Count(c => c == '.') == 3 && IPAddress.TryParse(stationName, out address))
            {
                return false;
            }
            string[] labels = stationName.Split('.');
            foreach (string label in labels)
            {
                if (label.Length == 0 || label.Length > 63 || label[0] == '-' || label[label.Length - 1] == '-'
                    || !label.All(c => (c >= 'a' && c <= 'z') || (c >= '0' && c <= '9') || c == '-'))
                {
                    return false;
                }
            }
            string first = labels[0];
            bool portName = first.StartsWith("port-", StringComparison.Ordinal)
                && (first.Length == 8 || (first.Length == 14 && first[8] == '-'))
                && first.Substring(5).Replace("-", string.Empty).All(char.IsDigit);
            return !portName;
        }

        /// <summary>
        /// A valid station name made from an object name: lower case, other characters as hyphens.
        /// </summary>
        internal static string ToStationName(string name)
        {
            StringBuilder sb = new StringBuilder();
            foreach (char c in (name ?? string.Empty).ToLowerInvariant())
            {
                sb.Append((c >= 'a' && c <= 'z') || (c >= '0' && c <= '9') || c == '.' ? c : '-');
            }
            string result = string.Join(".", sb.ToString().Split('.').Select(l => l.Trim('-')).Where(l => l.Length > 0));
            if (result.Length > 63)
            {
                result = result.Substring(0, 63).Trim('-', '.');
            }
            return CheckStationName(result) ? result : "device";
        }
    }
}
