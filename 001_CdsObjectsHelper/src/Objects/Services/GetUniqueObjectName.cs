/*
 * Wraps a single object-manager call. The parameterless constructor takes the manager from
 * AP.Deps, and the other constructor accepts any non-null manager. Execute splits the parent
 * reference into its handle and guid and passes them to GetUniqueName.
 */
using System;
using CommunityToolkit.Diagnostics;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace CdsObjectsHelper.Objects.Services
{
    /// <summary>
    /// Asks the object manager for a name that no sibling in the namespace holds.
    /// </summary>
    [TypeGuid("{5A7C1E92-6D3B-4F08-9C2E-7B4D1A8E3F65}")]
    internal class GetUniqueObjectName : IGetUniqueObjectName
    {
        private readonly IObjectManager objectMgr;

        public GetUniqueObjectName()
            : this(AP.Deps.ObjectMgr)
        {
        }

        public GetUniqueObjectName(IObjectManager objectMgr)
        {
            Guard.IsNotNull(objectMgr, nameof(objectMgr));
            this.objectMgr = objectMgr;
        }

        public string Execute(CodeObject.ObjectRef parentRef, Guid namespaceGuid, string baseName)
        {
            // The out value of GetUniqueName is discarded; only the returned name reaches the
            // caller.
            return objectMgr.GetUniqueName(parentRef.ProjectHandle, parentRef.ObjectGuid, namespaceGuid, baseName, out _);
        }
    }
}
