namespace PELTELOR.ElreVia.DeviceEditorJ1939.LoggerPage.Converters
{
    internal static class CAAErrorConverter
    {
        /// <summary>
        /// Maps a decimal error code to localized text; unlisted codes give UnknownError.
        /// </summary>
        public static string Convert(string stText)
        {
            // Throws on text that is not a non-negative decimal number that fits in a uint; the
            // exception is passed on to the caller.
            uint nErrorCode = uint.Parse(stText);

            switch (nErrorCode)
            {
                case 10202: // No 29 Bit support 
                    stText = ErrorCodes.No29bit;
                    break;

                case 10203: // invalid baudrate
                    stText = ErrorCodes.InvalidBaudrate;
                    break;

                case 10204: // not enough memory
                // Shares the no-memory text with 10204.
                case 30103:
                    stText = ErrorCodes.NoMemory;
                    break;

                case 10205: // invalid net id
                    stText = ErrorCodes.InvalidNetId;
                    break;

                case 10206: // invalid priority
                    stText = ErrorCodes.InvalidPriority;
                    break;

                case 10207: // invalid driver handle
                    stText = ErrorCodes.InvalidDriverHandle;
                    break;

                case 10208: // invalid message handle
                    stText = ErrorCodes.InvalidMessageHandle;
                    break;

                // Both the already-open and the not-open port codes show the generic
                // invalid-handle text.
                case 10249: // port is already open
                case 10209: // port is not open
                    stText = ErrorCodes.InvalidHandle;
                    break;

                case 10210: // no can driver
                    stText = ErrorCodes.NoDriver;
                    break;

                case 10211: // no sending possible
                    stText = ErrorCodes.SendingError;
                    break;

                case 10212: // no sync service
                    stText = ErrorCodes.NoSyncService;
                    break;

                case 10213: // no sync producer
                    stText = ErrorCodes.NoSyncProducer;
                    break;

                case 10214: // no sync consumer
                    stText = ErrorCodes.NoSyncConsumer;
                    break;

                case 10215: // no sync event
                    stText = ErrorCodes.NoSyncEvent;
                    break;

                case 10216: // no sync window
                    stText = ErrorCodes.NoSyncWindow;
                    break;

                case 10217: // no sync forewarn time
                    stText = ErrorCodes.NoSyncForewarnTime;
                    break;
                
                case 10224: // wrong parameter
                    stText = ErrorCodes.WrongParameter;
                    break;

                default:
                    stText = ErrorCodes.UnknownError;
                    break;
            }

            return stText;
        }
    }
}
