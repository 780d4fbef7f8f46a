/*
 * Describes one PDO. Its COB-ID, communication index, name, type, length and mapping list are
 * read-only. Its event time, inhibit time, transmission type and manager flag can be set.
 */
using System.Collections.Generic;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
    public interface IPDO
    {
        IPDOCOBID COBID { get; }
        uint CommunicationIndex { get; }
        string Name { get; }
        PDOType eType { get; }
        uint EventTime { get; set; }
        uint InhibitTime { get; set; }
        uint Length { get; }
        IList<IPDOMapping> Mapping { get; }
        bool ProcessByCANopenManager { get; set; }
        ushort TransmissionType { get; set; }
    }
}
