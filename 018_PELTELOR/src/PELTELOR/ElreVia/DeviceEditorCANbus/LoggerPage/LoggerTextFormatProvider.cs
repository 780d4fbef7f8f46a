using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Logging;

namespace PELTELOR.ElreVia.DeviceEditorCANbus.LoggerPage
{
    /// <summary>
    /// Text format provider for CANbus logger entries
    /// </summary>
    [TypeGuid("{B7AC03D2-6580-48C9-AA51-3403142ED58F}")]
    public class LoggerTextFormatProvider : ILoggerTextFormatProvider
    {
        /// <summary>
        /// Determines whether the format provider handles the specified cmp id.
        /// </summary>
        /// <param name="stComponentName">Name of the component.</param>
        /// <returns>True if it matches this format provider; otherwise false.</returns>
        public bool GetMatch(string stComponentName)
        {
            // Names match case-insensitively with the invariant culture. A null name throws here,
            // because this call is outside any try block.
            return stComponentName.Equals("3SCANopenStack", System.StringComparison.InvariantCultureIgnoreCase)
                || stComponentName.Equals("CANbus", System.StringComparison.InvariantCultureIgnoreCase)
                || stComponentName.Equals("3SCANopenSlaveStack", System.StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Formats the specified specific log text.
        /// </summary>
        /// <param name="stFormat">The format of the text.</param>
        /// <param name="stText">The text that should be formatted.</param>
        /// <returns>The formatted text, or the unchanged text if it can't be formatted.</returns>
        public string Format(string stFormat, string stText)
        {
            // Any exception from a converter or from parsing is swallowed, and the text is
            // returned unchanged. A null stFormat also lands here.
            try
            {
                // Format keys match case-insensitively.
                switch (stFormat.ToLowerInvariant())
                {
                    case "busstate":
                        stText = Converters.BusStateConverter.Convert(stText);
                        break;
                    case "canopenstate":
                        stText = Converters.CANopenStateConverter.Convert(stText);
                        break;
                    case "nmt":
                        stText = Converters.NMTCommandConverter.Convert(stText);
                        break;
                    case "caaerror":
                        stText = Converters.CAAErrorConverter.Convert(stText);
                        break;
                    case "rtserror":
                        stText = Converters.RTSErrorConverter.Convert(stText);
                        break;
                    case "abortcode":
                        stText = Converters.AbortCodeConverter.Convert(stText);
                        break;
                    case "emcyerrorcode":
                        stText = Converters.EmergencyErrorCodeConverter.ConvertFromEMCY(stText);
                        break;
                    case "emcyerrorregister":
                        stText = Converters.ErrorRegisterConverter.ConvertFromEMCY(stText);
                        break;
                    case "emcymanufacturererrorcode":
                        stText = Converters.ManufacturerErrorCodeConverter.ConvertFromEMCY(stText);
                        break;
                    case "arrayofbyte":
                        stText = Converters.IECArrayConverter.ConvertFromString(stText);
                        break;
                    default:
                        // Any other format is used as a numeric format string on the text parsed
                        // as an unsigned integer. For example, format "X" with "255" gives "FF".
                        // Negative or non-numeric text, or an invalid format, leaves the text
                        // unchanged.
                        ulong ul = ulong.Parse(stText);
                        stText = ul.ToString(stFormat);
                        break;
                }
            }
            catch
            {
                //NOP
            }
            return stText;
        }
    }
}
