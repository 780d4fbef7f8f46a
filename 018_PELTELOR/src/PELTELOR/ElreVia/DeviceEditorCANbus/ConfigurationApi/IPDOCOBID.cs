/*
 * All four COB-ID settings are writable, including the CAN id as formula text.
 */
namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
    public interface IPDOCOBID
    {
        uint CANID { get; set; }
        string COBIDFormula { get; set; }
        bool Enabled { get; set; }
        bool RTR { get; set; }
    }
}
