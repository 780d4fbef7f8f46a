/*
 * Locates the devices of one Nexto set below the PLC device that the Finder exposes, and hands
 * them out as stubs or device editors. Whether that PLC device is a target of the set is checked
 * once and cached, and every public lookup returns null or an empty sequence when it is not. The
 * target, bus and CPU references and the module list are each resolved from the set on first use
 * and then reused. A hash set built from the module list backs the membership check for single
 * module editors.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using CommunityToolkit.Diagnostics;
using NetExtensions;

using CdsObjectsHelper.Editors;
using CdsObjectsHelper.Objects;
using PELTELOR.ElreVia.Core.Objects;


using CodeObject;

namespace NextoSet
{
  internal class NextoFinder : INextoFinder
  {
    private readonly INextoSet nextoSet;
    private readonly IStubber stubber;

    private readonly Lazy<IList<ObjectRef>> lazyModulesList;
    private readonly Lazy<HashSet<ObjectRef>> lazyModulesSet;

    private readonly Lazy<ObjectRef> lazyTargetDeviceRef;
    private readonly Lazy<ObjectRef> lazyBusDeviceRef;
    private readonly Lazy<ObjectRef> lazyCpuDeviceRef;
    private readonly Lazy<bool> lazyIsTarget;

    public NextoFinder(IFinder finder, IGroupEditors editors, INextoSet nextoSet, IStubber stubber)
    {
      Guard.IsNotNull(finder, nameof(finder));
      Guard.IsNotNull(nextoSet, nameof(nextoSet));
      Guard.IsNotNull(stubber, nameof(stubber));
      Guard.IsNotNull(editors, nameof(editors));
      this.Finder = finder;
      this.nextoSet = nextoSet;
      this.stubber = stubber;
      this.Editors = editors;

      this.lazyModulesList = new Lazy<IList<ObjectRef>>(CreateModulesList);
      this.lazyModulesSet = new Lazy<HashSet<ObjectRef>>(CreateModulesSet);

      // Decides target-ness from the PLC device stub seen on first access; later changes to that
      // device do not change the cached answer.
      this.lazyIsTarget = new Lazy<bool>(() => this.nextoSet.Looks.Target.IsDevice(this.Finder.PlcDeviceStub));

      // Each device reference goes through CreateObjectRef with the matching selector from the
      // set, which throws when the PLC device is not a target.
      this.lazyTargetDeviceRef = new Lazy<ObjectRef>(() => CreateObjectRef(this.nextoSet.GetTargetDeviceFrom));
      this.lazyBusDeviceRef = new Lazy<ObjectRef>(() => CreateObjectRef(this.nextoSet.GetBusDeviceFrom));
      this.lazyCpuDeviceRef = new Lazy<ObjectRef>(() => CreateObjectRef(this.nextoSet.GetCpuDeviceFrom));
    }

    public bool IsTarget => this.lazyIsTarget.Value;

    public IList<INextoTag> Tags => this.nextoSet.Tags;
    public IFinder Finder { get; }
    public IGroupEditors Editors { get; }
    public ObjectRef TargetDeviceRef => this.lazyTargetDeviceRef.Value;
    public ObjectRef BusDeviceRef => this.lazyBusDeviceRef.Value;
    public ObjectRef CpuDeviceRef => this.lazyCpuDeviceRef.Value;
    public IList<ObjectRef> ModulesRefs => this.lazyModulesList.Value;
    public INextoSet NextoSet => this.nextoSet;

    private HashSet<ObjectRef> ModulesSet => this.lazyModulesSet.Value;

    public IMetaObjectStub GetTargetDeviceStub()
    {
      if (!IsTarget) return null;

      return this.stubber.ToStub(this.TargetDeviceRef);
    }

    public IMetaObjectStub GetBusDeviceStub()
    {
      if (!IsTarget) return null;

      return this.stubber.ToStub(this.BusDeviceRef);
    }

    public IMetaObjectStub GetCpuDeviceStub()
    {
      if (!IsTarget) return null;

      return this.stubber.ToStub(this.CpuDeviceRef);
    }

    public IEnumerable<IMetaObjectStub> GetModulesStubs()
    {
      if (!IsTarget) return Enumerable.Empty<IMetaObjectStub>();

      return this.ModulesRefs.Select(this.stubber.ToStub);
    }

    public IEditorDevice GetTargetDeviceEditor()
    {
      if (!IsTarget) return null;

      return GetEditorDevice(this.TargetDeviceRef);
    }

    public IEditorDevice GetBusDeviceEditor()
    {
      if (!IsTarget) return null;

      return GetEditorDevice(this.BusDeviceRef);
    }

    public IEditorDevice GetCpuDeviceEditor()
    {
      if (!IsTarget) return null;

      return GetEditorDevice(this.CpuDeviceRef);
    }

    public IEditorDevice GetModuleDeviceEditor(ObjectRef moduleRef)
    {
      if (!IsTarget) return null;

      // Only references from this finder's module list are accepted; any other reference yields
      // null even if it names an existing device.
      if (!ModulesSet.Contains(moduleRef))
        return null;

      return GetEditorDevice(moduleRef);
    }

    public IEnumerable<IEditorDevice> GetModuleDeviceEditors()
    {
      if (!IsTarget) return Enumerable.Empty<IEditorDevice>();

      // The projection is deferred, and an entry is null for each module whose object the Finder
      // does not report as existing.
      return this.ModulesRefs.Select(GetEditorDevice);
    }

    private IEditorDevice GetEditorDevice(ObjectRef deviceRef)
    {
      // Editors are only requested for references the Finder reports as existing; otherwise null
      // is returned.
      if (!Finder.ExistsObject(deviceRef)) return null;

      return Editors.GetEditorDevice(deviceRef);
    }

    private IList<ObjectRef> CreateModulesList()
    {
      var plcDevice = this.Finder.PlcDeviceStub;
      return this.nextoSet.GetModulesFrom(plcDevice)
        .Select(ObjectRef.ToObjectRef)
        .ToReadOnlyCollection();
    }

    private HashSet<ObjectRef> CreateModulesSet()
    {
      return new HashSet<ObjectRef>(this.ModulesRefs);
    }

    /// <summary>
    /// Builds a reference to the device that getStub picks from the PLC device stub, or
    /// default(ObjectRef) when the selector finds none.
    /// </summary>
    private ObjectRef CreateObjectRef(System.Func<IMetaObjectStub, IMetaObjectStub> getStub)
    {
      if (!IsTarget)
      {
        var tagNames = Tags.Select(t => t.Name).ToArray();
        var tagCount = tagNames.Length;

        // Joins tag names into a readable list; for tags A, B and C the inner join gives "A, B"
        // and the outer one "A, B or C".
        var tagList = string.Join(" or ", string.Join(", ", tagNames.Take(tagCount - 1)), tagNames.Last());
        throw new System.InvalidOperationException("The current target device is not compatible with targets from " + tagList);
      }

      var plcStub = this.Finder.PlcDeviceStub;
      var stub = getStub(plcStub);
      if (stub is null) return default;
      return ObjectRef.ToObjectRef(stub);
    }
  }

  /// <summary>
  /// Adds no behaviour; the type argument only ties the finder to a tag type for the generic
  /// interface.
  /// </summary>
  internal class NextoFinder<TNextoTag> : NextoFinder, INextoFinder<TNextoTag>
      where TNextoTag : INextoTag
  {
    public NextoFinder(IFinder finder, IGroupEditors editors, INextoSet nextoSet, IStubber stubber)
        : base(finder, editors, nextoSet, stubber)
    { }
  }
}
