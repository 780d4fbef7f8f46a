/*
 * Numeric IDs of the host parameters this editor reads and writes: unit ID, timeout, assembly
 * sizes, holding and bit-area settings, and start addresses.
 */
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorModbusSerialSlave 
{
    static class ParamIDs 
    {
        public const long UnitID = 10;
        public const long Timeout = 11;
        public const long InputAssemblySize = 12;
        public const long OutputAssemblySize = 13;

        public const long UpdateableHolding = 15;
        public const long DistinctBitAreas = 16;
        public const long CoilSize = 17;
        public const long DiscreteInputsSize = 18;

        public const long StartAddresses = 30;
    }
}
