using System;

namespace CdsObjectsHelper.Objects.Services
{
    /// <summary>
    /// Creates an object through its factory and adds it under a parent.
    /// </summary>
    public interface IAddNewObjectToProject
    {
        CodeObject.ObjectRef Execute<TObject>(CodeObject.ObjectRef parentRef, string baseName, Guid objectFactoryGuid, AddOptions options = AddOptions.None, string[] addArguments = null, Action<TObject> initObject = null);

        CodeObject.ObjectRef Execute(CodeObject.ObjectRef parentRef, string baseName, Guid objectFactoryGuid, AddOptions options = AddOptions.None, string[] addArguments = null);
    }
}
