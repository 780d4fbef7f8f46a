using CodeObject;
using CodeBase.Helper;

namespace CdsObjectsHelper.Folders.Services
{
    /// <summary>
    /// Reuses the folder of that name under the parent, or adds one.
    /// </summary>
    internal class EnsureFolderExistsInProject : IEnsureFolderExistsInProject
    {
        public ObjectRef Execute(ObjectRef parentRef, string folderName)
        {
            var folderNode = FolderHelper.GetFolderNode(parentRef.ProjectHandle, parentRef.ObjectGuid, folderName, true);
            return ObjectRef.ToObjectRef(folderNode);
        }
    }
}
