using CodeObject;

namespace CdsObjectsHelper.Pous.Services
{
    /// <summary>
    /// Adds a new POU in a folder path under the scope's application.
    /// </summary>
    public interface IAddNewPouToProject
    {
        ObjectRef Execute(string path, string pouName, string interfaceText, IecLanguage iecLanguage);

        ObjectRef Execute(string path, string pouName, string interfaceText, string implementationText);
    }
}
