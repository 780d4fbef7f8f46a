using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;

namespace ProjectUpdate
{
    /// <summary>
    /// A snapshot of the project's devices and connectors, taken before the target is updated.
    /// </summary>
    public interface ITargetUpdateCache : IDisposable
    {
        IReadOnlyDictionary<Guid, IMetaObject> ObjectsCache { get; }

        TObject GetObjectAs<TObject>(Guid objectGuid) where TObject : class;

        void InitializeCache(IMetaObjectStub referenceStub);
    }
}
