using PELTELOR.ElreVia.Core.Objects;

namespace CdsObjectsHelper.Objects.Services
{
    /// <summary>
    /// Adds a created object under a parent with a unique name.
    /// </summary>
    public interface IAddObjectToProject
    {
        CodeObject.ObjectRef Execute(CodeObject.ObjectRef parentRef, string baseName, IObjectFactory objectFactory, IObject newObject, AddOptions options, params string[] arguments);

        CodeObject.ObjectRef Execute(CodeObject.ObjectRef parentRef, string baseName, IObjectFactory objectFactory, IObject newObject, params string[] arguments);
    }
}
