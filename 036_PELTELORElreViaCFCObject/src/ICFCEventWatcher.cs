using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.CFCObject
{
    /// <summary>
    /// Definiert die Schnittstelle des CFCEventWatchers, welcher die Änderungen der Knoten in der CFC erkennt und meldet (_Knotenliste_aualisieren)
    /// </summary>
    [ReleasedInterface]
    public interface ICFCEventWatcher
    {
        /// <summary>
        /// Calls are meant to be paired: Begin before a batch of changes and End after it, so node
        /// changes are reported once per batch.
        /// </summary>
        void BeginCFCModification();
        void EndCFCModification();
    }
}
