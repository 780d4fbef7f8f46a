/*
 * Numeric IDs of the slave's configuration parameters, 100 to 106: address, baud rate, length
 * limits, allowed sizes and the modular-station flag.
 */
namespace PELTELOR.ElreVia.DeviceEditorProfibusSlave
{
    internal static class ParamIDs
    {
        public const long Address = 100;
        public const long Baudrate = 101;
        public const long MaxInputLen = 102;
        public const long MaxOutputLen = 103;
        public const long InputSizes = 104;
        public const long OutputSizes = 105;
        public const long ModularStation = 106;
    }
}
