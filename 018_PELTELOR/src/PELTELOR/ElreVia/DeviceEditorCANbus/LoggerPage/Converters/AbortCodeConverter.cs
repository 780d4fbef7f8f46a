/*
 * Maps a decimal abort code to its resource text, looked up under "Abort_" plus eight uppercase
 * hex digits; e.g. "4096" becomes "Abort_00001000".
 */
using System;
using System.Text;
using PELTELOR.ElreVia.DeviceEditorCANbus.Extensions;

namespace PELTELOR.ElreVia.DeviceEditorCANbus.LoggerPage.Converters
{
    static class AbortCodeConverter
    {
        public static string Convert(string stText)
        {
            try
            {
                uint parseValue = uint.Parse(stText);
                System.Resources.ResourceManager rm = new System.Resources.ResourceManager(typeof(AbortCodes));
                string code = "Abort_" + parseValue.ToString("X8");
                string erg = rm.GetString(code);
                if (erg == null)
                    return AbortCodes.UnknownAbortCode;
                else
                    return erg;
            }
            catch
            {
                // Unparsable text, values outside uint and codes without an entry all give the
                // unknown-abort text.
                return AbortCodes.UnknownAbortCode;
            }
        }
    }
}
