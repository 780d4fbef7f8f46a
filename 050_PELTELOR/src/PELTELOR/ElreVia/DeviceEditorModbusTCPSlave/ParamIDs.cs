/*
 * Numeric ids of the connector parameters this editor reads and writes; GatewayModel uses the last
 * three, and GatewayControl takes its baud rate choices from the Baudrate parameter.
 */
namespace PELTELOR.ElreVia.DeviceEditorModbusTCPSlave
{
    internal static class ParamIDs
    {
        public const long Timeout = 0;
        public const long IOScannerActivity = 1;
        public const long IPMasterAddress = 2;
        public const long InputAssemblySize = 3;
        public const long OutputAssemblySize = 4;
        public const long Port = 6;
        public const long UnitID = 7;

        public const long BindPort = 8;

        public const long UpdateableHolding = 11;
        public const long DistinctBitAreas = 12;
        public const long CoilSize = 13;
        public const long DiscreteInputsSize = 14;

        public const long StartAddresses = 20;
        public const long DataModel = 21;

        public const long CloseTCPsocketAtTimeout = 22;

        // Parameters for Serial Gateway
        public const long SerialGatewayEnabled = 30;
        /// <summary>
        /// GatewayModel reads ComPort as a byte and Baudrate as a UInt32.
        /// </summary>
        public const long ComPort = 31;
        public const long Baudrate = 32;
    }
}
