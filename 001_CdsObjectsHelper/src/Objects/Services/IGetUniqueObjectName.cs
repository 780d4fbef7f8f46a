using System;

namespace CdsObjectsHelper.Objects.Services
{
    /// <summary>
    /// Gives a name that no object of the same namespace has under a parent.
    /// </summary>
    public interface IGetUniqueObjectName
    {
        string Execute(CodeObject.ObjectRef parentRef, Guid namespaceGuid, string baseName);
    }
}
