/*
 * Rewrites a hex string as an IEC array by prefixing each two-character part with "16#"; e.g.
 * "0F20" gives "[16#0F, 16#20]".
 */
using System.Linq;
using System.Text;
using PELTELOR.ElreVia.DeviceEditorCANbus.Extensions;

namespace PELTELOR.ElreVia.DeviceEditorCANbus.LoggerPage.Converters
{
	static class IECArrayConverter
	{
        public static string ConvertFromString(string stText)
        {
            StringBuilder sbOutput = new StringBuilder();
            var hexParts = stText.SplitInParts(2).ToArray();

            sbOutput.Append("[");
            for (int i = 0; i < hexParts.Length; i++)
            {
                // Parts are copied as they are, without checking that they are hex; an odd-length
                // input leaves a one-character last part such as "16#A".
                sbOutput.Append("16#" + hexParts[i]);
                if (i < hexParts.Length - 1)
                {
                    sbOutput.Append(", ");
                }
                else
                {
                    sbOutput.Append("]");
                }
            }

            return sbOutput.ToString();
        }
	}
}
