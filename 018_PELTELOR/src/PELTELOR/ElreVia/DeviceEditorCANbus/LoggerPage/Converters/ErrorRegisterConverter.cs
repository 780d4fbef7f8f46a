/*
 * Returns the formatted error register of an emergency string, or an empty string when the text
 * does not parse.
 */
using PELTELOR.ElreVia.DeviceEditorCANbus.Extensions;
using PELTELOR.ElreVia.DeviceEditorCANbus.Emergency;

namespace PELTELOR.ElreVia.DeviceEditorCANbus.LoggerPage.Converters
{
    static class ErrorRegisterConverter
    {
        public static string ConvertFromEMCY(string stText)
        {
            string sRetVal = string.Empty;

            // Parses the full record again; only byte 2 is used.
            EMCY cRetVal = EMCY.FromString(stText);
            if (cRetVal != null)
                sRetVal = cRetVal.ErrorRegister.ToString();

            return sRetVal;
        }
    }
}
