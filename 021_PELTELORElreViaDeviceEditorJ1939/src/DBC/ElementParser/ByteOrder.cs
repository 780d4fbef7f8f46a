/*
 * Names the two byte orders, Motorola as zero and Intel as one.
 */
namespace PELTELOR.ElreVia.DeviceEditorJ1939.DBC.ElementParser
{
    public enum ByteOrder
    {
        Motorola = 0,
        Intel = 1,
    }
}
