using System;
using PELTELOR.ElreVia.Core.Objects;

namespace CdsObjectsHelper.Objects
{
    /// <summary>
    /// Finds the stub of a project object.
    /// </summary>
    public interface IStubber
    {
        IMetaObjectStub ToStub(CodeObject.ObjectRef objectRef);

        IMetaObjectStub ToStub(int projectHandle, Guid objectGuid);

        IMetaObjectStub ToStub(IPSNode node);
    }
}
