/*
 * String keys for converter, import and device description install and overwrite messages.
 */
namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice
{
    public static class MessageKeys
    {
        public const string DeviceDescriptionConverterError = "DeviceDescriptionConverterError";
        public const string ImportError = "ImportError";
        public const string EDSInstalled = "EdsInstalled";
        public const string EDSOverwriteError = "EdsOverwriteError";
    }
}
