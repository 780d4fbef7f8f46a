/*
 * One mapping entry: writable index, sub-index and bit length, with a read-only name.
 */
namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
    public interface IPDOMapping
    {
        uint BitLength { get; set; }
        uint Index { get; set; }
        string Name { get; }
        ushort SubIndex { get; set; }
    }
}
