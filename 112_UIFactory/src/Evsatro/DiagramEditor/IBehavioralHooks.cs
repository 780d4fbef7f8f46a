namespace Evsatro.DiagramEditor
{
    /// <summary>
    /// The diagram editor's behaviour hooks (a system instance), which the plug-ins ask for
    /// through their access points.
    /// </summary>
    public interface IBehavioralHooks
    {
        /// <summary>
        /// Raised after a project update, with the stub of the updated device.
        /// </summary>
        event System.EventHandler<PELTELOR.ElreVia.Core.Objects.IMetaObjectStub> ProjectUpdated;
    }
}
