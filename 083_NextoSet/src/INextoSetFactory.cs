/*
 * Builds a set definition from its tag, criteria, accesses and service, and builds a service from
 * target and CPU pairs.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;

namespace NextoSet
{
    public interface INextoSetFactory
    {
        INextoSetDefinition CreateDefinition(
            INextoTag tag, INextoSetMatchCriteria criteria, INextoSetAccesses accesses, INextoSetService service);

        INextoSetService CreateService(IEnumerable<TargetCpuPair> targetCpuPairs);
    }
}
