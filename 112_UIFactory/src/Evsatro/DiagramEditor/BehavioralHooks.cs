using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace Evsatro.DiagramEditor
{
    /// <summary>
    /// The diagram editor's behaviour hooks, shared as a system instance.
    /// </summary>
    [TypeGuid("{3C9A5E71-8B24-4F0D-A6E3-5D1F7B2C9E48}")]
    [SystemInterface("BehavioralHooks")]
    public class BehavioralHooks : IBehavioralHooks
    {
        public event System.EventHandler<IMetaObjectStub> ProjectUpdated;

        /// <summary>
        /// Raises ProjectUpdated with the stub of the updated device.
        /// </summary>
        public void OnProjectUpdated(IMetaObjectStub metaObjectStub) => ProjectUpdated?.Invoke(this, metaObjectStub);
    }
}
