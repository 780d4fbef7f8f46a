/*
 * Adapts the static CodeObject.Stubber helpers to the IStubber interface. It turns an object
 * reference, a handle and GUID pair, or a project tree node into a stub, and the ObjectRef
 * overload splits the reference into handle and GUID before delegating.
 */
using System;

using CommunityToolkit.Diagnostics;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace CdsObjectsHelper.Objects
{
    [TypeGuid("{E49449DA-CC75-4D3A-9864-4095266E8022}")]
    internal class Stubber : IStubber
    {
        public IMetaObjectStub ToStub(CodeObject.ObjectRef objectRef)
        {
            return ToStub(objectRef.ProjectHandle, objectRef.ObjectGuid);
        }

        public IMetaObjectStub ToStub(int projectHandle, Guid objectGuid)
        {
            return CodeObject.Stubber.ToStub(projectHandle, objectGuid);
        }

        public IMetaObjectStub ToStub(IPSNode node)
        {
            return CodeObject.Stubber.ToStub(node);
        }
    }
}
