/*
 * Extends the COB-ID with a read-only flag and a writable Value.
 */
namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
    public interface IPDOCOBID2 : IPDOCOBID
    {
        bool IsReadOnly { get; }
        uint Value { get; set; }
    }
}
