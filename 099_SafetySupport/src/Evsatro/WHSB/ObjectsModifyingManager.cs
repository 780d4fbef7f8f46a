namespace Evsatro.WHSB
{
    using PELTELOR.ElreVia.Core.Components;

    /// <summary>
    /// The objects-modifying manager (a system instance). The host's object manager keeps each
    /// change as it is made, so there is nothing left to save at the end: the manager only
    /// tells whether an operation is gathering.
    /// </summary>
    [TypeGuid("{2B7E4C51-9A0D-4E63-8F1B-099A5E0C1D27}")]
    [SystemInterface("Evsatro.WHSB.IObjectsModifyingManager")]
    public class ObjectsModifyingManager : IObjectsModifyingManager
    {
        /// <summary>
        /// Gets a value indicating whether an operation is gathering its changes.
        /// </summary>
        public bool IsActive { get; private set; }

        public void ActiveManager()
        {
            this.IsActive = true;
        }

        public void SaveAllObjectsInCache()
        {
            this.IsActive = false;
        }
    }
}
