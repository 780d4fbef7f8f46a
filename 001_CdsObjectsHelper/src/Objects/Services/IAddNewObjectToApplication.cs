using System;

namespace CdsObjectsHelper.Objects.Services
{
    /// <summary>
    /// Creates an object through its factory and adds it under the scope's application.
    /// </summary>
    public interface IAddNewObjectToApplication
    {
        CodeObject.ObjectRef Execute<TObject>(string baseName, Guid objectFactoryGuid, AddOptions options = AddOptions.None, string[] addArguments = null, Action<TObject> initObject = null);

        CodeObject.ObjectRef Execute(string baseName, Guid objectFactoryGuid, AddOptions options = AddOptions.None, string[] addArguments = null);
    }
}
