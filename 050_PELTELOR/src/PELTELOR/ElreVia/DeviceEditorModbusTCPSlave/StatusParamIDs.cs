/*
 * Status parameter ids; the first seven reuse ParamIDs names with 100 added to each value, so
 * Timeout 0 becomes 100 and Port 6 becomes 106.
 */
namespace PELTELOR.ElreVia.DeviceEditorModbusTCPSlave
{
    internal static class StatusParamIDs
    {
        public const long Timeout = 100;
        public const long IOScannerActivity = 101;
        public const long IPMasterAddress = 102;
        public const long InputAssemblySize = 103;
        public const long OutputAssemblySize = 104;
        public const long Port = 106;
        public const long UnitID = 107;

        public const long OnlineStatusScreenEnabled = 200;
    }
}
