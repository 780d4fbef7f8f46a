using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using CdsObjectsHelper.Objects;
using CommunityToolkit.Diagnostics;
using NetExtensions;
using PELTELOR.ElreVia.Core.Objects;

namespace ProjectUpdate;

/// <summary>
/// Creates a clone of all devices and connectors in a project.
/// </summary>
/// <remarks>
/// This is used to create an internal representation of all devices and connectors of a project used as reference
/// for further project model update operations, finally this information is used to update the project.
/// </remarks>
internal class TargetUpdateCache : ITargetUpdateCache
{
    private readonly IFinderFactory finderFactory;
    private readonly IObjectManager objectManager;
    private ReadOnlyDictionary<Guid, IMetaObject>? objectsCache;

    public TargetUpdateCache(IFinderFactory finderFactory, IObjectManager objectManager)
    {
        Guard.IsNotNull(finderFactory);
        Guard.IsNotNull(objectManager);

        this.finderFactory = finderFactory;
        this.objectManager = objectManager;
    }

    /// <summary>
    /// Reading this before InitializeCache or after Dispose returns null despite the non-nullable
    /// type.
    /// </summary>
    public IReadOnlyDictionary<Guid, IMetaObject> ObjectsCache =>
        objectsCache!;

    /// <summary>
    /// Throws KeyNotFoundException for a Guid not in the cache, and InvalidCastException if the
    /// object is not a TObject.
    /// </summary>
    public TObject GetObjectAs<TObject>(Guid objectGuid) where TObject : class =>
        (TObject)objectsCache![objectGuid].Object;

    /// <summary>
    /// Throws if called twice without Dispose in between, so every run must dispose the cache even
    /// when it fails.
    /// </summary>
    public void InitializeCache(IMetaObjectStub referenceStub)
    {
        if (objectsCache != null)
            throw new InvalidOperationException("The cache has already been initialized. Clear the cache first before reinitializing.");

        // Objects are cloned so later edits to the live project do not change this reference
        // snapshot. A Guid that appears twice makes ToDictionary throw.
        Dictionary<Guid, IMetaObject> dict = finderFactory.CreateFrom(referenceStub)
            .GetAllDevicesAndConnectors()
            .Select(stub => objectManager.GetObjectToRead(stub.ProjectHandle, stub.ObjectGuid))
            .Select(metaObj => (IMetaObject)((ICloneable)metaObj).Clone())
            .ToDictionary(m => m.ObjectGuid);

        objectsCache = dict.ToReadOnlyDictionary();
    }

    public void Dispose()
    {
        objectsCache = null;
    }
}
