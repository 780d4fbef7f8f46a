/*
 * Numeric IDs of the online status parameters, kept in the 200 range apart from the configuration
 * IDs.
 */
namespace PELTELOR.ElreVia.DeviceEditorProfibusSlave
{
    internal static class OnlineParamIDs
    {
        public const long Address = 200;
        public const long Baudrate = 201;
        public const long NetworkStatus = 202;
        public const long ModuleStatus = 203;
        public const long Telegram = 204;
        public const long SoftwareVersion = 205;
    }
}
