/*
 * Formats a 16-bit emergency code as "16#XXXX", followed in parentheses by a resource text. The
 * text comes from the exact code or, failing that, from its high byte's class; with neither, only
 * the hex value is returned.
 */
using System.Text;
using System.Resources;

namespace PELTELOR.ElreVia.DeviceEditorCANbus.Emergency
{
    public class EmergencyErrorCode
    {
        public EmergencyErrorCode(ushort value)
        {
            Value = value;
        }

        public ushort Value { get; set; }

        private const string _ERRORLIST_TOSTRING_FMT = "Error_{0:X4}";
        private const string _CLASSLIST_TOSTRING_FMT = "Class_{0:X2}xx";
        private const string _HEX_TOSTRING_VALUE_FMT = "16#{0:X4}";

        public override string ToString()
        {
            ResourceManager rmErrorCodes = new ResourceManager(typeof(EmcyErrorCodeStrings));
            string sResourceName = string.Format(_ERRORLIST_TOSTRING_FMT, Value);
            string sHexValue = string.Format(_HEX_TOSTRING_VALUE_FMT, Value);
            // GetString returns null when no entry exists, and that null drives the class fallback
            // below.
            string sRetVal = rmErrorCodes.GetString(sResourceName);

            if (sRetVal == null) //Code not found in errorcode-list
            {
                ResourceManager rmClasses = new ResourceManager(typeof(EmcyClassStrings));
                // Example: 0x8130 first looks up "Error_8130", then "Class_81xx" from Value >> 8.
                string sErrorClass = string.Format(_CLASSLIST_TOSTRING_FMT,(Value >> 8));
                sRetVal = rmClasses.GetString(sErrorClass);
            }

            if (sRetVal != null)
                sHexValue = sHexValue + " (" + sRetVal + ")";

            return sHexValue;
        }
    }
}
