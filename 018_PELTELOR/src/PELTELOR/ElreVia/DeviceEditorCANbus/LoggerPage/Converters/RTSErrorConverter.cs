/*
 * Maps a decimal runtime error number to a logger text. 6 and 17 both give the no-memory text. 1
 * gives the same unknown-error text as every unlisted number, so 1 and 3 look the same in the log.
 */
using System;
using PELTELOR.ElreVia.DeviceEditorCANbus.Extensions;

namespace PELTELOR.ElreVia.DeviceEditorCANbus.LoggerPage.Converters
{
    static class RTSErrorConverter
    {
        public static string Convert(string stText)
        {
            // uint.Parse throws on non-numeric or negative text, and the exception is not caught
            // here.
            uint value = uint.Parse(stText);

            //IEC_RTSERR_UNKNOWN = 1,
            if (value == 1)
                stText = LoggerTexts.UnknownError;
            //IEC_RTSERR_PARAMETER = 2,
            else if (value == 2)
                stText = LoggerTexts.WrongParameter;
                //IEC_RTSERR_INVALID_VERSION = 4,
            else if (value == 4)
                stText = LoggerTexts.InvalidVersion;
            //IEC_RTSERR_TIMEOUT = 5,
            else if (value == 5)
                stText = LoggerTexts.Timeout;
            //IEC_RTSERR_ALLOCATEMEMORY = 6,
            //IEC_RTSERR_MEMORY_ALLOC = 17,
            else if (value == 6 ||
                     value == 17)
                stText = LoggerTexts.NoMemory;

            else stText = LoggerTexts.UnknownError;

            return stText;
        }
    }
}
