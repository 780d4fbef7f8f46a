/*
 * Returns bytes 3–7 of an emergency string as an IEC array such as "[16#01, 16#02, 16#03, 16#04,
 * 16#05]", or an empty string when parsing fails.
 */
using PELTELOR.ElreVia.DeviceEditorCANbus.Extensions;
using PELTELOR.ElreVia.DeviceEditorCANbus.Emergency;

namespace PELTELOR.ElreVia.DeviceEditorCANbus.LoggerPage.Converters
{
    static class ManufacturerErrorCodeConverter
    {
        public static string ConvertFromEMCY(string stText)
        {
            EMCY cRetVal = EMCY.FromString(stText);
            if (cRetVal == null)
                return string.Empty;

            return cRetVal.ManufacturerErrorCode.ToIECArray();
        }
    }
}
