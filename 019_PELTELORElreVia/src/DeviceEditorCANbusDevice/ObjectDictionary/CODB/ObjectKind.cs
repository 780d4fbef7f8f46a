/*
 * Object requirement kind: mandatory 0, optional 1, conditional 2.
 */
namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary.CODB
{
    public enum ObjectKind
    {
        MANDATORY,
        OPTIONAL,
        CONDITIONAL
    }
}
