/*
 * Settable data for one variable tied to a device binding position. ProjectHandle and ObjectGuid
 * locate the object, and PositionId and PositionOffset give the position. CreateOriginVariable
 * does not set DataLocation, Type, Size or IsOutput.
 */
using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace Protocols.Verifiers
{
    public class OriginVariable
    {
        public int ProjectHandle { get; set; }
        public Guid ObjectGuid { get; set; }
        public string VariableName { get; set; }
        public long PositionId { get; set; }
        public short PositionOffset { get; set; }
        public IDataLocation DataLocation { get; set; }
        public ICompiledType Type { get; set; }
        public int Size { get; set; }
        public bool IsOutput { get; set; }
    }
}
