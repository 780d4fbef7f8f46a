using System;

namespace CdsObjectsHelper.Objects.Services
{
    /// <summary>
    /// Creates an object through its factory and adds it in a folder path under the scope's application.
    /// </summary>
    public interface IAddNewObjectToFolder
    {
        CodeObject.ObjectRef Execute<TObject>(string path, string baseName, Guid objectFactoryGuid, AddOptions options = AddOptions.None, string[] addArguments = null, Action<TObject> initObject = null);

        CodeObject.ObjectRef Execute(string path, string baseName, Guid objectFactoryGuid, AddOptions options = AddOptions.None, string[] addArguments = null);
    }
}
