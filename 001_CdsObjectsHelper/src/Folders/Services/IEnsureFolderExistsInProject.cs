using CodeObject;

namespace CdsObjectsHelper.Folders.Services
{
    /// <summary>
    /// Finds a folder under a parent, adding it when it is missing.
    /// </summary>
    public interface IEnsureFolderExistsInProject
    {
        ObjectRef Execute(ObjectRef parentRef, string folderName);
    }
}
