/*
 * Holds time-object settings and exposes its CAN id, stored whole without bit masking, as a CAN id
 * provider of type Time.
 */
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
    public class TimeParameters : COBID.ICanIdProvider
    {
        public TimeType TimeType { get; internal set; }
        public uint ProducerTime { get; set; }

        public IMetaObject MetaObject { get; internal set; }

        public uint CanId { get; set; }

        public COBID.CanIdProviderType Type => COBID.CanIdProviderType.Time;
    }
}
