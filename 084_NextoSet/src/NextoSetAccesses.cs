/*
 * Reaches the bus, CPU and module devices of a PLC by asking the match criteria which Nexto set
 * definition fits that PLC, then forwarding to that definition's own accesses.
 */
using System.Collections.Generic;
using System.Linq;

using NetExtensions;

using PELTELOR.ElreVia.Core.Objects;

namespace NextoSet
{
  internal class NextoSetAccesses : INextoSetAccesses
  {
    private readonly NextoSetMatchCriteria criteria;

    public NextoSetAccesses(NextoSetMatchCriteria criteria)
    {
      Contracts.RequireArgNotNull(criteria, nameof(criteria));
      this.criteria = criteria;
    }

    public IMetaObjectStub GetBusDevice(IMetaObjectStub plcStub)
    {
      return this.criteria.GetDefinitonForTargetDevice(plcStub)?.Accesses.GetBusDevice(plcStub);
    }

    public IMetaObjectStub GetCpuDevice(IMetaObjectStub plcStub)
    {
      return this.criteria.GetDefinitonForTargetDevice(plcStub)?.Accesses.GetCpuDevice(plcStub);
    }

    public IEnumerable<IMetaObjectStub> GetModuleDevices(IMetaObjectStub plcStub)
    {
      var def = this.criteria.GetDefinitonForTargetDevice(plcStub);
      // Without a matching definition the bus and CPU lookups give null, and this one gives an
      // empty sequence.
      return def == null ? Enumerable.Empty<IMetaObjectStub>() : def.Accesses.GetModuleDevices(plcStub);
    }
  }
}
