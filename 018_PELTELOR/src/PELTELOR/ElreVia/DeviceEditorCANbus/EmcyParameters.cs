/*
 * Holds emergency-object settings as a CAN id provider of type Emcy. Only CobIdFormula can be set
 * from outside the assembly.
 */
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
    public class EmcyParameters : COBID.ICanIdProvider
    {
        public bool Enabled { get; internal set; }

        public IMetaObject MetaObject { get; internal set; }

        public uint CanId { get; internal set; }
        public string CobIdFormula { get; set; }

        public COBID.CanIdProviderType Type => COBID.CanIdProviderType.Emcy;
    }
}
