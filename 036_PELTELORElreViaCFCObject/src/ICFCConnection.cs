/*
 * Describes a CFC connection as an item linking a source pin to a destination pin, each exposed
 * both as a settable pin and as a read-only id.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.CFCObject
{
    /// <summary>
    /// Definiert die Schnittstelle einer CFC-Connection.
    /// </summary>
    [ReleasedInterface]
    public interface ICFCConnection : ICFCItem
    {
        ICFCPin SourcePin { get; set; }
        ICFCPin DestinationPin { get; set; }

        long SourcePinId { get; }
        long DestinationPinId { get; }
    }
}
