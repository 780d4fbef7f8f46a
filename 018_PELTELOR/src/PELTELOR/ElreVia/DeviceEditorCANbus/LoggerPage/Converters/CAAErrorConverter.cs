/*
 * Maps a decimal error number to a logger text through a chain of exact comparisons. Some texts
 * cover two numbers: 10204 and 30103 both give the no-memory text, and 10209 and 10249 both give
 * the invalid-handle text. Any number not listed, including 10218 to 10223, falls through to the
 * unknown-error text. So, unlike the state and command converters, the raw number never appears in
 * the result.
 */
using System;
using PELTELOR.ElreVia.DeviceEditorCANbus.Extensions;

namespace PELTELOR.ElreVia.DeviceEditorCANbus.LoggerPage.Converters
{
    static class CAAErrorConverter
    {
        /// <summary>
        /// The parameter is reused as the result variable, and every branch overwrites it.
        /// </summary>
        public static string Convert(string stText)
        {
            // Non-numeric, negative or over-uint input makes uint.Parse throw, and nothing here
            // catches it.
            uint value = uint.Parse(stText);

            //CAA_ERROR_NOTIFY_NO_29BIT_SUPPORT = 10202,
            if (value == 10202)
                stText = LoggerTexts.No29bit;

            //CAA_ERROR_NOTIFY_INVALID_BAUDRATE = 10203,
            else if (value == 10203)
                stText = LoggerTexts.InvalidBaudrate;

            //CAA_ERROR_NO_MEMORY = 10204,
            else if (value == 10204 ||
                     value == 30103)
                stText = LoggerTexts.NoMemory;

            //CAA_ERROR_NOTIFY_INVALID_NET_ID = 10205,
            else if (value == 10205)
                stText = LoggerTexts.InvalidNetId;

            //CAA_ERROR_NOTIFY_INVALID_PRIORITY = 10206,
            else if (value == 10206)
                stText = LoggerTexts.InvalidPriority;

            //CAA_ERROR_NOTIFY_INVALID_DRV_HANDLE = 10207,
            else if (value == 10207)
                stText = LoggerTexts.InvalidDriverHandle;

            //CAA_ERROR_NOTIFY_INVALID_MSG_HANDLE = 10208,
            else if (value == 10208)
                stText = LoggerTexts.InvalidMessageHandle;

            //CAA_ERROR_NOTIFY_INVALID_HANDLE = 10209,
            //CAA_ERROR_WINSOCK_INVALID_HANDLE = 10249,
            else if (value == 10209 ||
                     value == 10249)
                stText = LoggerTexts.InvalidHandle;

            //CAA_ERROR_NOTIFY_NO_DRIVER = 10210,
            else if (value == 10210)
                stText = LoggerTexts.NoDriver;

            //CAA_ERROR_NOTIFY_SENDING = 10211,
            else if (value == 10211)
                stText = LoggerTexts.SendingError;

            //CAA_ERROR_NOTIFY_NO_SYNC_SERVICE = 10212,
            else if (value == 10212)
                stText = LoggerTexts.NoSyncService;

            //CAA_ERROR_NOTIFY_NO_SYNC_PRODUCER = 10213,
            else if (value == 10213)
                stText = LoggerTexts.NoSyncProducer;

            //CAA_ERROR_NOTIFY_NO_SYNC_CONSUMER = 10214,
            else if (value == 10214)
                stText = LoggerTexts.NoSyncConsumer;

            //CAA_ERROR_NOTIFY_NO_SYNC_EVENT = 10215,
            else if (value == 10215)
                stText = LoggerTexts.NoSyncEvent;

            //CAA_ERROR_NOTIFY_NO_SYNC_WINDOW = 10216,
            else if (value == 10216)
                stText = LoggerTexts.NoSyncWindow;

            //CAA_ERROR_NOTIFY_NO_SYNC_FOREWARN_TIME = 10217,
            else if (value == 10217)
                stText = LoggerTexts.NoSyncForewarnTime;

            //CAA_ERROR_NOTIFY_WRONG_PARAMETER = 10224,
            else if (value == 10224)
                stText = LoggerTexts.WrongParameter;

            else stText = LoggerTexts.UnknownError;

            // Example: "10249" returns the invalid-handle text and "10201" the unknown-error text.
            // The no-memory, wrong-parameter and unknown-error texts are shared with the runtime
            // error converter, so changing one changes both logs.
            return stText;
        }
    }
}
