using CodeObject;

namespace CdsObjectsHelper.Gvls.Services
{
    /// <summary>
    /// Adds a new global variable list in a folder path under the scope's application.
    /// </summary>
    public interface IAddNewGvlToProject
    {
        ObjectRef Execute(string path, string gvlName);
    }
}
