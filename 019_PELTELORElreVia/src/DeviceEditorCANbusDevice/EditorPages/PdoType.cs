/*
 * PDO direction: RPDO is 0, TPDO is 1.
 */
namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.EditorPages
{
    public enum PdoType
    {
        RPDO,
        TPDO
    }
}
