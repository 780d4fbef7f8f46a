/*
 * Numbers four value kinds, signed, unsigned, float and double, from zero.
 */
namespace PELTELOR.ElreVia.DeviceEditorJ1939.DAOLayer
{
    public enum J1939Datatype
    {
        SIGNED = 0,
        UNSIGNED = 1,
        FLOAT = 2,
        DOUBLE = 3,
    }
}
