/*
 * Moves an object's node under a new parent node within a single project's structure.
 */
using CommunityToolkit.Diagnostics;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace CdsObjectsHelper.Objects.Services
{
    [TypeGuid("{77B2FE99-838E-45D6-80C5-2A7DFCF91A6E}")]
    internal class MoveObjectInProject : IMoveObjectInProject
    {
        private readonly IObjectManager8 objectManager;

        public MoveObjectInProject()
            : this(AP.Deps.ObjectMgr)
        {
        }

        public MoveObjectInProject(IObjectManager8 objectManager)
        {
            Guard.IsNotNull(objectManager, nameof(objectManager));

            this.objectManager = objectManager;
        }

        public void Execute(CodeObject.ObjectRef objectRef, CodeObject.ObjectRef newParentRef)
        {
            // Both references must share a project handle; otherwise Guard throws
            // ArgumentException before any lookup or move.
            Guard.IsEqualTo(objectRef.ProjectHandle, newParentRef.ProjectHandle, nameof(objectRef.ProjectHandle));

            var projectStructure = objectManager.GetProjectStructure(objectRef.ProjectHandle);
            // The move acts on tree nodes, so both are resolved by GUID through the structure of
            // that one project handle.
            var node = projectStructure.FindNode(objectRef.ObjectGuid, true);
            var newParentNode = projectStructure.FindNode(newParentRef.ObjectGuid, true);
            node.Move(newParentNode, -1);
        }
    }
}
