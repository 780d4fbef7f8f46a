/*
 * Maps a numeric RTS error code, given as decimal text, to a readable message from ErrorCodes.
 */
using System;

namespace PELTELOR.ElreVia.DeviceEditorJ1939.LoggerPage.Converters
{
    /// <summary>
    /// converts the SAE J1939 RTS Error code to an understandable form
    /// </summary>
    internal static class RTSErrorConverter
    {
        #region Methods (1) 

        // Public Methods (1) 

        public static string Convert(string stText)
        {
            // UInt32.Parse throws on text that is not a number, and that exception reaches the
            // caller because nothing catches it here.
            uint number = UInt32.Parse(stText);
            if (number == 0x01)
                stText = ErrorCodes.UnknownError;
            else if (number == 0x02)
                stText = ErrorCodes.WrongParameter;
            else if (number == 0x04)
                stText = ErrorCodes.InvalidVersion;
            else if (number == 0x05)
                stText = ErrorCodes.Timeout;
            else if ((number == 0x06) || (number == 0x11))
                stText = ErrorCodes.NoMemory;
            else
                stText = ErrorCodes.UnknownError;
            return stText;
        }
        #endregion Methods 
    }
}
