/*
 * Turns a decimal ECU state number into its localized state text. If the number can't be parsed as
 * a byte, or no resource exists for it, the UNKNOWN text is returned instead.
 */
using System;
using System.Resources;

namespace PELTELOR.ElreVia.DeviceEditorJ1939.LoggerPage.Converters
{
    internal static class EcuStateConverter
    {
        public static string Convert(string stText)
        {
            try
            {
                byte byState = byte.Parse(stText);
                var resourceManager = new ResourceManager(typeof(EcuStateStrings));
                // The key uses two uppercase hex digits, so the text "10" gives STATE_0A.
                string sID = "STATE_" + byState.ToString("X2");
                string psText = resourceManager.GetString(sID);
                return psText ?? EcuStateStrings.UNKNOWN;
            }
            catch
            {
                return EcuStateStrings.UNKNOWN;
            }
        }
    }
}
