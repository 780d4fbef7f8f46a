/*
 * Groups the modules found by a Nexto finder by their device identification Id and caches each
 * group. A query filters the finder's module stubs by comparing each Id case-insensitively with
 * the requested one. It stores the resulting references under that Id, and later queries for the
 * same Id are served from the cache.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CodeObject;
using CommunityToolkit.Diagnostics;
using NetExtensions;

using CdsObjectsHelper.Devices;
using CdsObjectsHelper.Objects;
using PELTELOR.ElreVia.Core.Objects;

namespace NextoSet
{
  internal class NextoModules : INextoModules
  {
    private readonly StringComparer moduleIdComparer;
    private readonly Dictionary<string, IList<ObjectRef>> modulesById;
    private readonly IStubber stubber;
    private readonly IDevicer devicer;

    public NextoModules(INextoFinder nextoFinder, IDevicer devicer, IStubber stubber)
    {
      Guard.IsNotNull(nextoFinder, nameof(nextoFinder));
      Guard.IsNotNull(devicer, nameof(devicer));
      Guard.IsNotNull(stubber, nameof(stubber));
      this.NextoFinder = nextoFinder;
      this.devicer = devicer;
      this.stubber = stubber;

      this.moduleIdComparer = StringComparer.OrdinalIgnoreCase;
      // The dictionary uses the same ordinal ignore-case comparer as the Id filter, so "ABC" and
      // "abc" share one cache entry; a null Id cannot be used as a key.
      this.modulesById = new Dictionary<string, IList<ObjectRef>>(this.moduleIdComparer);
    }

    public INextoFinder NextoFinder { get; }

    public int CountModules(string nextoModuleId)
    {
      var refs = GetModulesRefs(nextoModuleId);
      return refs.Count;
    }

    public IList<ObjectRef> GetModulesRefs(string nextoModuleId)
    {
      // A non-target PLC yields a fresh empty array and nothing is cached, so this check runs
      // again on every call.
      if (!NextoFinder.IsTarget)
        return System.Array.Empty<ObjectRef>();

      if (!this.modulesById.TryGetValue(nextoModuleId, out var modulesIter))
      {
        modulesIter = ReadModulesStubs(nextoModuleId).Select(ObjectRef.ToObjectRef).ToReadOnlyCollection();
        this.modulesById[nextoModuleId] = modulesIter;
      }
      return modulesIter;
    }

    public IEnumerable<IMetaObjectStub> GetModulesStubs(string nextoModuleId)
    {
      return GetModulesRefs(nextoModuleId).Select(this.stubber.ToStub);
    }

    private IEnumerable<IMetaObjectStub> ReadModulesStubs(string nextoModuleId)
    {
      // Deferred query: each module stub is paired with its identification so the filter can
      // compare Ids while still returning the original stub.
      return NextoFinder
        .GetModulesStubs()
        .Select(moduleStub => (moduleStub, identification: devicer.GetDeviceIdentification(moduleStub)))
        .Where(d => this.moduleIdComparer.Equals(d.identification.Id, nextoModuleId))
        .Select(d => d.moduleStub)
        ;
    }
  }

  internal class NextoModules<TNextoTag> : NextoModules, INextoModules<TNextoTag>
      where TNextoTag : INextoTag
  {
    public NextoModules(INextoFinder nextoFinder, IDevicer devicer, IStubber stubber)
    : base(nextoFinder, devicer, stubber)
    { }
  }
}
