/*
 * Direction of an IO range: Input 0, Output 1.
 */
using PELTELOR.ElreVia.CANopenCommon;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.IoRanges
{
    public enum IoRangeType { Input, Output };
}
